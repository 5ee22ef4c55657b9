/*
 * Reflection helpers that let tests build the main form, invoke its private handlers, read and
 * write its private fields by name, and answer the modal windows those handlers open. A modal
 * window is answered by a WinForms timer that polls Application.OpenForms. The timer must be
 * started before the call that opens the window, because that call blocks until the window closes,
 * and the timer ticks only inside the modal message loop. Call pumps pending messages after each
 * invoke, so the form's updates are done before the test asserts. LoadSite combines NewForm and
 * Drop to give a form loaded from files in the Data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using MainForm = AntennaDelayCal.AntennaDelayCal;

// the form is a single-threaded UI: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AntennaDelayCal.Tests
{
    // reaches the form's private members as its own handlers do
    static class FormHelper
    {
        /// <summary>
        /// Without DeclaredOnly these flags still return no private members declared on base
        /// classes, so a field or handler must be declared on the target's own type.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static string DataFile(string name)
        {
            // CodeBase is a URI, and LocalPath turns it into a file path; the data files sit in a
            // Data folder beside the test assembly.
            return Path.Combine(Path.GetDirectoryName(new Uri(typeof(FormHelper).Assembly.CodeBase).LocalPath), "Data", name);
        }

        // a file name that is not taken yet
        public static string TempFile(string name)
        {
            // The "N" format gives 32 hex digits with no dashes, and the given name goes at the
            // end, so the extension is kept; these files are not deleted here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "_" + name);
        }

        // the main window as Program builds it, shown
        public static MainForm NewForm()
        {
            MainForm form = new MainForm();
            // Showing the form raises its Load event, and DoEvents processes the queued messages
            // before a test touches the controls.
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Passing a Type calls a static method, invoked with a null target.
            Type type = target as Type ?? target.GetType();
            // Single throws if no method matches, or if two overloads share the name and argument
            // count.
            MethodInfo m = type.GetMethods(All).Single(x => x.Name == method && x.GetParameters().Length == args.Length);
            try
            {
                object result = m.Invoke(target is Type ? null : target, args);
                // Pumps the messages the handler queued, such as repaints, so that control state
                // is up to date when it returns.
                Application.DoEvents();
                return result;
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the handler's own exception, so the test fails with that exception
                // rather than the reflection wrapper.
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string field)
        {
            // GetField returns null for a wrong name, and the following GetValue then throws; the
            // cast throws if T is not the field's type.
            return (T)target.GetType().GetField(field, All).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, All).SetValue(target, value);
        }

        // a file dropped on a table, through the handler that the designer wires to it
        public static void Drop(MainForm form, string handler, string file)
        {
            // A one-file FileDrop payload, with no keys held, at point (0,0), and Copy as both the
            // allowed and the current effect.
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { file });
            Call(form, handler, form, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        // answers the next modal window (a dialog, a message box or a file dialog) once it shows
        public static Timer AnswerDialog(Action<Form> answer)
        {
            // A Forms timer ticks on the UI thread, and only while messages are pumped, as they
            // are inside ShowDialog or DoEvents.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                // The last modal form in OpenForms is the most recently opened one; until one is
                // open, each tick does nothing.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog != null)
                {
                    // Stopping and disposing before answering keeps the timer from firing again
                    // while the answer runs, which matters when the answer pumps messages or
                    // queues another answer.
                    timer.Stop();
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
            // Returned so a caller can dispose it when the expected window never appears.
            return timer;
        }

        public static Control Find(Control parent, Func<Control, bool> match)
        {
            foreach (Control c in parent.Controls)
            {
                // Depth-first search that checks each control before its children and returns the
                // first match in Controls order.
                Control found = match(c) ? c : Find(c, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // the text of the next message box, which is then closed
        public static Func<string> AnswerMessageBox()
        {
            // Stays null until the box has shown, so the returned function is read only after the
            // call that opens it.
            string text = null;
            AnswerDialog(dialog =>
            {
                text = MessageText(dialog);
                dialog.Close();
            });
            return () => text;
        }

        public static string MessageText(Form messageBox)
        {
            // Joins every string field of the box's type, so the result holds the message along
            // with any other strings; callers check it with Contains.
            return string.Join(" ", messageBox.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(messageBox)));
        }

        // the next file dialog takes this file name
        public static void AnswerFileDialog(string fileName)
        {
            AnswerDialog(dialog =>
            {
                // The name box is the combo box on the same row as the "File name:" label.
                int nameTop = Find(dialog, c => c.Text == "File name:").Top;
                Find(dialog, c => c is ComboBox && c.Top == nameTop).Text = fileName;
                ((Button)Find(dialog, c => c is Button && (c.Text == "Save" || c.Text == "Open"))).PerformClick();
            });
        }

        public static MainForm LoadSite(string siteFile, string rangesFile = null)
        {
            MainForm form = NewForm();
            Drop(form, "beaconGroupBox_DragDrop", DataFile(siteFile));
            if (rangesFile != null)
            {
                // Ranges are dropped only after the site, when a ranges file is given.
                Drop(form, "Measurments_DragDrop", DataFile(rangesFile));
            }
            return form;
        }

        public static beacon Beacon(MainForm form, uint fid)
        {
            // Single throws if no beacon, or more than one, has this FID.
            return Get<System.Collections.Generic.List<beacon>>(form, "beaconLocations").Single(b => b.FID == fid);
        }
    }
}
