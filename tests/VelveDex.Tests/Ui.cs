using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using VelveDex.Win.Common;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// Drives forms as a user would: toolbar buttons, typing into grid cells, and answering each modal dialog in turn.
    /// </summary>
    public static class Ui
    {
        private static int depth;

        /// <summary>
        /// Runs the action; each modal form that opens meanwhile is handed to the next answer. A dialog that
        /// no answer is left for is closed and fails the test with its text. Runs nest: the innermost one answers.
        /// </summary>
        public static void Run(Action action, params Action<Form>[] answers)
        {
            int level = ++depth;
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            HashSet<Form> seen = new HashSet<Form>();
            List<string> unexpected = new List<string>();
            List<Exception> failures = new List<Exception>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
                if (dialog == null || level != depth) return;
                seen.Add(dialog);
                Action<Form> answer = queue.Count > 0 ? queue.Dequeue()
                    : f => { unexpected.Add(f is MessageWindow ? ((MessageWindow)f).Message : f.Name); f.Close(); };
                dialog.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        answer(dialog);
                    }
                    catch (Exception e)
                    {
                        failures.Add(e);
                        dialog.Close();
                    }
                });
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
                depth--;
            }
            if (failures.Count > 0) throw new Exception("An answer failed", failures[0]);
            Assert.Empty(unexpected);
            Assert.Empty(queue);
        }

        /// <summary>
        /// An answer that notes a message window's text and presses the given button
        /// </summary>
        public static Action<Form> Message(List<string> messages, DialogResult result = DialogResult.OK)
        {
            return f => { messages.Add(((MessageWindow)f).Message); f.DialogResult = result; };
        }

        public static void Click(ToolBar toolBar, string tag)
        {
            ToolBarButton button = toolBar.Buttons.Cast<ToolBarButton>().Single(b => (b.Tag ?? "").ToString() == tag);
            Assert.True(button.Enabled, tag + " is disabled");
            typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
        }

        public static void Click(Control button)
        {
            Assert.True(button.Enabled, button.Name + " is disabled");
            ((Button)button).PerformClick();
        }

        /// <summary>
        /// Moves to the cell and types the text into it, as the grid's editor would take it
        /// </summary>
        public static void Type(C1FlexGrid grid, int row, string column, string text)
        {
            grid.Select(row, grid.Cols[column].Index);
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(C1FlexGrid).GetMethod("StartEdit", flags).Invoke(grid, new object[] { text });
            typeof(C1FlexGrid).GetMethod("EndEdit", flags).Invoke(grid, new object[] { true });
        }
    }
}
