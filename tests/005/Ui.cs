using System;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.Management
{
    /// <summary>
    /// Drives windows that run their own message loop on another thread, as a person would:
    /// waits for a window, acts on it through its own thread, reads what a message box says.
    /// </summary>
    static class Ui
    {
        static Ui()
        {
            // An empty register of this test run: no activation is stored in it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ixmelor-test-registry-" + Guid.NewGuid().ToString("N")));
        }

        internal static void Init() { }

        internal static bool Until(Func<bool> condition, int seconds)
        {
            return Tests.Domain.CcuTests.Until(condition, seconds);
        }

        internal static Form Find(string typeName)
        {
            try
            {
                foreach (Form form in Application.OpenForms)
                    if (form.GetType().Name == typeName && form.IsHandleCreated && form.Visible)
                        return form;
            }
            catch (InvalidOperationException) { }   // the list changed while it was read
            return null;
        }

        internal static Form WaitFor(string typeName, int seconds = 30)
        {
            Form form = null;
            Until(() => (form = Find(typeName)) != null, seconds);
            return form;
        }

        internal static T On<T>(Control control, Func<T> f)
        {
            return (T)control.Invoke(f);
        }

        internal static void Do(Control control, Action action)
        {
            control.Invoke(action);
        }

        /// <summary>
        /// Waits for a message box, returns its text and closes it.
        /// </summary>
        internal static string ReadAndCloseMessageBox(int seconds = 30)
        {
            Form box = WaitFor("MessageBoxForm", seconds);
            if (box == null)
                return null;
            string text = On(box, () => (string)Get(box, "msgbox_text"));
            Do(box, box.Close);
            return text;
        }

        internal static object Get(object o, string field)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null)
                    return fi.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, field);
        }
    }
}
