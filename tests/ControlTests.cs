using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using D = DorviRa.Builder.BlockTypes;
using J = JalnoTix.Builder;

namespace Tests
{
    // Each control is hosted in a shown Form, as a program hosts it (under Xvfb where there is no display).
    public class ControlTests
    {
        static Form Host(UserControl aControl)
        {
            Form form = new Form();
            aControl.Dock = DockStyle.Fill;
            form.Controls.Add(aControl);
            form.Show();
            Application.DoEvents();
            return form;
        }

        static TabControl Palette(UserControl aControl) { return aControl.Controls[0].Controls.OfType<TabControl>().Single(); }
        static ListView List(UserControl aControl) { return aControl.Controls[0].Controls.OfType<ListView>().Single(); }

        static void Menu(UserControl aControl, int aSelected, string aCommand)
        {
            ListView list = List(aControl);
            list.Items[aSelected].Selected = true;
            list.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == aCommand).PerformClick();
            list.SelectedItems.Clear();
        }

        static void AssertPalette(UserControl aControl)
        {
            Dictionary<string, string> tabs = Palette(aControl).TabPages.Cast<TabPage>().ToDictionary(t => t.Text,
                t => string.Join(",", ((ListView)t.Controls[0]).Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n)));
            Assert.Equal(3, tabs.Count);
            Assert.Equal("Cond,Rand Cond", tabs["Condition"]);
            Assert.Equal("Close,Open,Script", tabs["Misc"]);
            Assert.Equal("Set Var", tabs["Variable"]);
        }

        // Drops a palette block (Copy) or a list item (Move) on the list item at aTarget, or past the end.
        static void Drop(UserControl aControl, ListViewItem aItem, DragDropEffects aEffect, int aTarget)
        {
            ListView list = List(aControl);
            Point at = aTarget < list.Items.Count ? list.Items[aTarget].Bounds.Location + new Size(2, 2) : new Point(2, list.Height - 3);
            at = list.PointToScreen(at);
            DragEventArgs e = new DragEventArgs(new DataObject(aItem), 0, at.X, at.Y, aEffect, aEffect);
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { e });
        }

        static ListViewItem PaletteItem(UserControl aControl, string aName)
        {
            return Palette(aControl).TabPages.Cast<TabPage>().SelectMany(t => ((ListView)t.Controls[0]).Items.Cast<ListViewItem>()).Single(i => i.Text == aName);
        }

        // Opens a block's dialog with aOpen; while it is up, fills its first fields with aTexts and
        // presses OK. Returns "ended" when OK ended the dialog, "message" when OK showed a message
        // box over it and left it open, or "open" when it stayed open without one; this closes both.
        static string PressOk(Action aOpen, params string[] aTexts)
        {
            Form dialog = null;
            int ticks = 0;
            string outcome = "ended";
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (dialog == null)
                {
                    dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("New "));
                    if (dialog == null) return;
                    TextBox[] fields = dialog.Controls.OfType<TextBox>().ToArray();
                    for (int i = 0; i < aTexts.Length; i++)
                        fields[i].Text = aTexts[i];
                    // Pressed from the message loop, so that this timer ticks on under a message box.
                    dialog.BeginInvoke((Action)dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick);
                }
                else if (Application.OpenForms.Cast<Form>().Any(f => f.Owner == dialog))
                {
                    outcome = "message";
                    Application.OpenForms.Cast<Form>().First(f => f.Owner == dialog).Close();
                }
                else if (outcome == "message" || ++ticks == 40)
                {
                    outcome = outcome == "message" ? outcome : "open";
                    dialog.Close();
                }
            };
            timer.Start();
            aOpen();
            timer.Dispose();
            return outcome;
        }

        // On the list a, b, c: the context menu's Move Up, Move Down and Delete, a palette drop of
        // Open, a move inside the list, then Edit on a block in place.
        static void AssertListEditing(UserControl aControl, Func<List<object>> aBlocks, Type aOpenType, object a, object b, object c)
        {
            Menu(aControl, 1, "Move Up");
            Assert.Equal(new[] { b, a, c }, aBlocks());
            Menu(aControl, 1, "Move Down");
            Menu(aControl, 2, "Move Down");
            Assert.Equal(new[] { b, c, a }, aBlocks());
            Menu(aControl, 0, "Delete");
            Assert.Equal(new[] { c, a }, aBlocks());

            Drop(aControl, PaletteItem(aControl, "Open"), DragDropEffects.Copy, 1);
            Drop(aControl, List(aControl).Items[0], DragDropEffects.Move, 3);
            List<object> blocks = aBlocks();
            Assert.IsType(aOpenType, blocks[0]);
            Assert.Equal(new[] { a, c }, blocks.Skip(1));

            Assert.Equal("ended", PressOk(() => Menu(aControl, 1, "Edit"), "b"));
            Assert.Equal("b = 1", List(aControl).Items[1].Text);
            Assert.Equal("(set b 1)", blocks[1].ToString());

            // Text that is no number is reported and leaves the dialog open: a dropped block is not
            // inserted, and a block edited in place keeps every value.
            Assert.Equal("ended", PressOk(() => Drop(aControl, PaletteItem(aControl, "Rand Cond"), DragDropEffects.Copy, 0), "2", "3", "1"));
            string text = aBlocks()[0].ToString();
            Assert.Equal("message", PressOk(() => Drop(aControl, PaletteItem(aControl, "Rand Cond"), DragDropEffects.Copy, 0), "x"));
            Assert.Equal("message", PressOk(() => Menu(aControl, 0, "Edit"), "4", "x"));
            Assert.Equal(4, aBlocks().Count);
            Assert.Equal(text, aBlocks()[0].ToString());
            Assert.Equal("If random 2-3 > 1", List(aControl).Items[0].Text);
        }

        [Fact]
        public void DorviRaControlBuildsPaletteAndEditsTheList()
        {
            DorviRaBuilderControl.DorviRaBuilderControl control = new DorviRaBuilderControl.DorviRaBuilderControl();
            using (Host(control))
            {
                AssertPalette(control);

                D.BuilderBlock a = new D.SetVariableBlock("a", "1"), b = new D.OpenBlock(), c = new D.CloseBlock();
                control.SetBlockList(new List<D.BuilderBlock> { a, b, c });
                Assert.Equal(new[] { a, b, c }, control.GetBlockList());

                AssertListEditing(control, () => control.GetBlockList().ToList<object>(), typeof(D.OpenBlock), a, b, c);
            }
        }

        [Fact]
        public void JalnoTixControlIsEnabledByABlockListAndEditsIt()
        {
            DorviRaBuilderControl.JalnoTixBuilderControl control = new DorviRaBuilderControl.JalnoTixBuilderControl();
            using (Host(control))
            {
                Assert.False(control.Enabled);
                AssertPalette(control);

                J.BuilderBlock a = new J.SetVariableBlock("a", "1"), b = new J.OpenBlock(), c = new J.CloseBlock();
                control.SetBlockList(new List<J.BuilderBlock> { a, b, c });
                Assert.True(control.Enabled);
                Assert.Equal(new[] { a, b, c }, control.GetBlockList());

                AssertListEditing(control, () => control.GetBlockList().ToList<object>(), typeof(J.OpenBlock), a, b, c);

                control.SetBlockList(null);
                Assert.False(control.Enabled);
                Assert.Empty(control.GetBlockList());
            }
        }
    }
}
