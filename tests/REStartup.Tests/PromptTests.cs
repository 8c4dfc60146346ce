/*
 * Checks the prompts that REts prints to the console, reading the text through
 * TestEnvironment.CaptureConsole and asserting the answers the prompts return.
 */
using Xunit;

namespace REStartup.Tests
{
    public class PromptTests
    {
        [Fact]
        public void Ts_ShowsTheDetailsAndTheCheckboxOnlyWhenAskedFor()
        {
            // Passing an empty details string with the flag false leaves out both the expanded
            // section and the verification line, while the second call supplies both.
            string plain = TestEnvironment.CaptureConsole(() => Assert.False(REts.Ts("标题", "内容", "", false)));
            string full = TestEnvironment.CaptureConsole(() => Assert.False(REts.Ts("标题", "内容", "细节", true)));

            Assert.Contains("TaskDialog 标题: 标题", plain);
            Assert.Contains("MainContent: 内容", plain);
            Assert.DoesNotContain("ExpandedContent", plain);
            Assert.DoesNotContain("VerificationText", plain);
            Assert.Contains("ExpandedContent: 细节", full);
            Assert.Contains("VerificationText: 已查阅，不再提示", full);
        }

        [Fact]
        public void TsQuestion_IsTrueWhenTheAnswerIsYes()
        {
            // Starting at true means the last assertion can only pass if the out overload wrote
            // false.
            bool verification = true;
            TestEnvironment.CaptureConsole(() =>
            {
                Assert.True(REts.TsQuestion("继续？"));
                Assert.True(REts.TsQuestion("继续？", "细节", out verification));
            });
            Assert.False(verification);
        }
    }
}
