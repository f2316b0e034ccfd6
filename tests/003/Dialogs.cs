using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.Licensing
{
    /// <summary>
    /// Answers the program's modal dialogs while a test runs: every message box gets Answer (its
    /// text is kept in Messages), any other open form is handed to OnForm.
    /// </summary>
    class Dialogs : IDisposable
    {
        public DialogResult Answer = DialogResult.OK;
        public Action<Form> OnForm = f => { };
        public readonly List<string> Messages = new List<string>();
        private readonly Timer timer = new Timer { Interval = 100 };

        public Dialogs()
        {
            timer.Tick += (s, e) => Handle();
            timer.Start();
        }

        public void Handle()
        {
            Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
            Form[] boxes = forms.Where(IsMessageBox).ToArray();
            foreach (Form box in boxes)
            {
                Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.DialogResult = Answer;
            }
            if (boxes.Length == 0)
                foreach (Form form in forms) OnForm(form);
        }

        public static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        /// <summary>Clicks a button of the form once the current event is done.</summary>
        public static void Click(Form form, string button)
        {
            form.BeginInvoke(new Action(((Button)form.Controls.Find(button, true)[0]).PerformClick));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
