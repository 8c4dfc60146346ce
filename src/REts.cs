/*
 * Shows modal messages and yes/no questions to the user, either through Revit's TaskDialog or, in
 * the Nt variants, a Windows Forms MessageBox. The three shorter Ts overloads all forward to the
 * four-argument Ts with default values, so the dialog setup for plain messages lives in one place.
 * The question methods return true for Yes or OK. Any exception while building or showing a
 * question dialog is caught and also yields true. The overloads with an out flag also report
 * whether the user ticked the verification box, so a caller can stop asking.
 */
namespace REStartup
{
    using Autodesk.Revit.UI;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class REts
    {
        /// <summary>
        /// Uses a fixed title, no expanded text and no checkbox, and discards the core overload's
        /// return value.
        /// </summary>
        public static void Ts(object message)
        {
            Ts("提示", message, "", false);
        }

        public static void Ts(string title, object message)
        {
            Ts(title, message, "", false);
        }

        public static void Ts(string title, object message, string detailed)
        {
            Ts(title, message, detailed, false);
        }

        /// <summary>
        /// The title serves as both the caption and the main instruction. The message goes through
        /// ToString, so a null message throws here and nothing in this method catches it. The
        /// return value is false whenever verificationBool is false, so false can mean either that
        /// the box was unchecked or that it was never offered.
        /// </summary>
        public static bool Ts(string title, object message, string detailed, bool verificationBool)
        {
            TaskDialog task = new TaskDialog(title) {
                MainInstruction = title,
                MainContent = message.ToString()
            };
            // Only a non-empty detail string fills the collapsible expanded section.
            if (detailed != "")
            {
                task.ExpandedContent = detailed;
            }
            task.CommonButtons = TaskDialogCommonButtons.Ok;
            task.DefaultButton = TaskDialogResult.Ok;
            if (verificationBool)
            {
                task.VerificationText = "已查阅，不再提示";
            }
            // Show blocks until the dialog closes. Its result is not needed because OK is the only
            // button, but the checkbox state can only be read after this call.
            task.Show();
            if (verificationBool)
            {
                return task.WasVerificationChecked();
            }
            return false;
        }
        public static void TsNt(object message)
        {
            System.Windows.Forms.MessageBox.Show(message.ToString(), "提示");
        }
        /// <summary>
        /// Returns true only for OK; Cancel or closing the box gives false, and an exception gives
        /// true.
        /// </summary>
        public static bool TsQuestionNt(string question)
        {
            try
            {
                if (System.Windows.Forms.MessageBox.Show(question, "问题", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Yes returns true and any other result returns false. The catch turns a failure to show
        /// the dialog into true.
        /// </summary>
        public static bool TsQuestion(string question)
        {
            try
            {
                TaskDialog task = new TaskDialog("问题")
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                    MainInstruction = "需要片刻时间处理如下对话：",
                    MainContent = question,
                    CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No
                };
                TaskDialogResult result = task.Show();
                if (result == TaskDialogResult.Yes)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return true;
            }
        }

        public static bool TsQuestion(string question, string detailed)
        {
            try
            {
                TaskDialog task = new TaskDialog("问题")
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                    MainInstruction = "需要片刻时间处理如下对话：",
                    MainContent = question,
                    ExpandedContent = detailed,
                    CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No
                };
                TaskDialogResult result = task.Show();
                if (result == TaskDialogResult.Yes)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// The checkbox is read on both branches because an out parameter must be assigned on every
        /// path; the catch sets it to false. Yes is the default button, so pressing Enter agrees.
        /// </summary>
        public static bool TsQuestion(string question, out bool verificationBool)
        {
            try
            {
                TaskDialog task = new TaskDialog("问题")
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                    MainInstruction = "需要片刻时间处理如下对话：",
                    MainContent = question,
                    CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                    DefaultButton = TaskDialogResult.Yes,
                    VerificationText = "始终同意,并不再提示"
                };
                TaskDialogResult result = task.Show();
                if (result == TaskDialogResult.Yes)
                {
                    verificationBool = task.WasVerificationChecked();
                    return true;
                }
                verificationBool = task.WasVerificationChecked();
                return false;
            }
            catch
            {
                verificationBool = false;
                return true;
            }
        }

        /// <summary>
        /// Same flow as the single-question overload with the out flag, with the detail text placed
        /// in the expandable section.
        /// </summary>
        public static bool TsQuestion(string question, string detailed, out bool verificationBool)
        {
            try
            {
                TaskDialog task = new TaskDialog("问题")
                {
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                    MainInstruction = "需要片刻时间处理如下对话：",
                    MainContent = question,
                    ExpandedContent = detailed,
                    CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                    DefaultButton = TaskDialogResult.Yes,
                    VerificationText = "始终同意,并不再提示"
                };
                TaskDialogResult result = task.Show();
                if (result == TaskDialogResult.Yes)
                {
                    verificationBool = task.WasVerificationChecked();
                    return true;
                }
                verificationBool = task.WasVerificationChecked();
                return false;
            }
            catch
            {
                verificationBool = false;
                return true;
            }
        }
    }
}
