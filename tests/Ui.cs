using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using doegui;

namespace Tests
{
    // What the tests share: the sample study opened as the example opens it, controls found by name,
    // events raised as the user raises them, and the modal dialogs that open meanwhile answered.
    static class Ui
    {
        public static readonly string Sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-study.xml");

        public static frmDOEBuilder Builder(string aStudy = null, int aPage = 0)
        {
            frmDOEBuilder builder = new frmDOEBuilder(Program.OpenStudy(aStudy ?? Sample), aPage, 0);
            builder.Show();
            Application.DoEvents();
            return builder;
        }

        public static T Find<T>(Control aParent, string aName) where T : Control
        {
            return (T)aParent.Controls.Find(aName, true).First(c => c is T);
        }

        public static T Field<T>(object aObject, string aName)
        {
            return (T)aObject.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aObject);
        }

        // Raises a control's event through its protected On... method, as the control itself does.
        public static void Raise(object aControl, string aEvent, EventArgs aArgs)
        {
            Type type = aControl.GetType();
            MethodInfo method = null;
            for (; method == null; type = type.BaseType)
                method = type.GetMethod("On" + aEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { aArgs.GetType() }, null);
            method.Invoke(aControl, new object[] { aArgs });
            Application.DoEvents();
        }

        public static bool Validate(Control aControl)
        {
            CancelEventArgs args = new CancelEventArgs();
            Raise(aControl, "Validating", args);
            return !args.Cancel;
        }

        public static TreeNode Node(TreeView aTree, params string[] aPath)
        {
            TreeNodeCollection nodes = aTree.Nodes;
            TreeNode node = null;
            foreach (string text in aPath)
            {
                node = nodes.Cast<TreeNode>().First(n => n.Text == text);
                nodes = node.Nodes;
            }
            return node;
        }

        public static List<string> Texts(TreeNodeCollection aNodes)
        {
            return aNodes.Cast<TreeNode>().Select(n => n.Text).ToList();
        }

        // Edits a node's label as the user does; returns the messages the edit raised.
        public static List<string> Rename(TreeNode aNode, string aText)
        {
            return Answering(() =>
            {
                aNode.BeginEdit();
                Field<TextBox>(aNode.TreeView, "edit_text_box").Text = aText;
                aNode.EndEdit(false);
                Application.DoEvents();
            });
        }

        // Runs an action while a timer answers every modal dialog it opens: a message box with the
        // given result (its text is kept and returned), any other dialog through aAnswer.
        public static List<string> Answering(Action aAction, DialogResult aMessageResult = DialogResult.OK, Action<Form> aAnswer = null)
        {
            List<string> messages = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal || !form.Visible)
                        continue;
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                        form.DialogResult = aMessageResult;
                    }
                    else if (aAnswer != null)
                    {
                        aAnswer(form);
                    }
                }
            };
            timer.Start();
            try
            {
                aAction();
            }
            finally
            {
                timer.Dispose();
            }
            return messages;
        }
    }
}
