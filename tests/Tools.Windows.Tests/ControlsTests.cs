/*
 * Tests the custom WinForms controls on shown forms without real input. Raise calls a control's
 * protected On… method by reflection to fake a click or key press, Field fetches private child
 * controls, and Show puts the controls on one form. Each test wires events to lists or counters,
 * drives the children, and checks the event order and resulting values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tools.Windows.Components;
using Xunit;

// WinForms under Mono is not safe for forms on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tools.Windows.Tests
{
    public class ControlsTests
    {
        internal static void Raise(Control c, string onMethod, EventArgs e)
        {
            // The method is looked up by the exact runtime type of e, so KeyPressEventArgs finds
            // OnKeyPress(KeyPressEventArgs). An unknown name yields null and the call throws.
            c.GetType().GetMethod(onMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        internal static Form Show(params Control[] controls)
        {
            var form = new Form();
            // Docking is cleared so each control keeps its own size and place instead of being
            // stretched by the form.
            foreach (var c in controls) { c.Dock = DockStyle.None; form.Controls.Add(c); }
            form.Show();
            return form;
        }

        [Fact]
        public void ByteBitsAndMuxRelayBitsToggleOnClick()
        {
            var bits = new ByteBits();
            var mux = new MuxRelayBits(4);
            // This call builds the mux labels, which the lookup of the label tagged 2 below needs.
            mux.InitializeComponentLocal();
            using (Show(bits, mux))
            {
                var seen = new List<byte>();
                bits.BitsChanged += b => seen.Add(b);
                Raise(Field<Label>(bits, "LB_Bit3"), "OnClick", EventArgs.Empty);
                Raise(Field<Label>(bits, "LB_Bit0"), "OnClick", EventArgs.Empty);
                Raise(Field<Label>(bits, "LB_Bit3"), "OnClick", EventArgs.Empty);
                // Each click toggles one bit and reports the whole byte: bit 3 gives 8, bit 0
                // gives 9, and bit 3 again gives 1.
                Assert.Equal(new byte[] { 8, 9, 1 }, seen);
                Assert.Equal(1, bits.Byte);

                byte muxByte = 0;
                mux.BitsChanged += b => muxByte = b;
                var label = mux.Controls.OfType<Label>().First(l => (l.Tag as int?) == 2);
                Raise(label, "OnClick", EventArgs.Empty);
                // The label tagged 2 stands for bit 2, so clicking it reports 1 << 2 = 4.
                Assert.Equal(4, muxByte);
            }
        }

        [Fact]
        public void HMSboxSplitsSecondsAndRaisesValueChangedOnTyping()
        {
            var box = new HMSbox();
            using (Show(box))
            {
                int changes = 0;
                box.ValueChanged += () => changes++;
                // 3723 s = 1 × 3600 + 2 × 60 + 3. Setting Seconds from code raises no
                // ValueChanged, while typing into a field does.
                box.Seconds = 3723;
                Assert.Equal((1u, 2u, 3u), (box.Hrs, box.Mins, box.Secs));
                Assert.Equal(0, changes);
                Field<TextBox>(box, "ED_Minutes").Text = "10";
                Assert.Equal(1, changes);
                // Ten minutes replace two: 3600 + 600 + 3 = 4203.
                Assert.Equal(4203ul, box.Seconds);
                Field<TextBox>(box, "ED_Seconds").Text = "75";
                // 75 is no valid seconds value, so the field falls back to 03 and the total stays
                // 4203.
                Assert.Equal("03", Field<TextBox>(box, "ED_Seconds").Text);
                Assert.Equal(4203ul, box.Seconds);
            }
        }

        [Fact]
        public void HMSboxKeepsHoursOfSixtyAndMore()
        {
            var box = new HMSbox();
            using (Show(box))
            {
                box.Seconds = 100 * 3600 + 5 * 60 + 7;
                // Hours are not wrapped: 100 × 3600 + 5 × 60 + 7 = 360307 splits into 100 h, 5 min
                // and 7 s.
                Assert.Equal((100u, 5u, 7u), (box.Hrs, box.Mins, box.Secs));
                Assert.Equal("100", Field<TextBox>(box, "ED_Hours").Text);
                Assert.Equal(360307ul, box.Seconds);
            }
        }

        [Fact]
        public void ObjectBoxRaisesItsEventsWhenTheUserTypes()
        {
            var box = new ObjectBox();
            using (Show(box))
            {
                var events = new List<string>();
                box.TextChanged += (s, e) => events.Add("text");
                box.KeyPress += (s, e) => events.Add("key " + e.KeyChar);
                box.DoubleClick += (s, e) => events.Add("double");
                box.OnButtonClick += (s, e) => events.Add("button");
                var textBox = Field<TextBox>(box, "textBox1");
                textBox.Text = "abc";
                Raise(textBox, "OnKeyPress", new KeyPressEventArgs('x'));
                Raise(textBox, "OnDoubleClick", EventArgs.Empty);
                Field<Button>(box, "button1").PerformClick();
                // The box passes on its inner text box's events and its button click as its own
                // events, in the order they happened.
                Assert.Equal(new[] { "text", "key x", "double", "button" }, events);
            }
        }

        [Fact]
        public void PasswordChangedOnlyWhenBothEntriesMatch()
        {
            var pw = new PasswordControl();
            using (Show(pw))
            {
                var got = new List<string>();
                pw.PasswordChanged += (s, e) => got.Add(e.Password);
                pw.TextPassword.Text = "secret";
                pw.TextConfirm.Text = "secreT";
                Assert.False(pw.ButtonAccept.Enabled);
                // The entries differ in case, so Accept stays disabled and Enter in the confirm
                // box raises nothing.
                Raise(pw.TextConfirm, "OnKeyPress", new KeyPressEventArgs('\r'));
                Assert.Empty(got);
                pw.TextConfirm.Text = "secret";
                pw.ButtonAccept.PerformClick();
                Assert.Equal(new[] { "secret" }, got);
            }
        }

        [Fact]
        public void ComboBoxSkipsSeparatorsAndExpTreeLoadsBranchOnExpand()
        {
            var combo = new Tools.Windows.Components.ComboBox();
            var tree = new ExpTree();
            var picture = new Tools.Windows.Components.PictureBox();
            using (Show(combo, tree, picture))
            {
                combo.Items.AddRange(new object[] { "one", "---", "two" });
                combo.SelectedIndex = 0;
                combo.SelectedIndex = 1;
                // The "---" separator cannot be selected; choosing it from index 0 leaves index 0.
                Assert.Equal(0, combo.SelectedIndex);
                combo.SelectedIndex = 2;
                Assert.Equal("two", combo.SelectedItem);

                string root = Path.Combine(Path.GetTempPath(), "exptree" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(root, "a", "inner"));
                Directory.CreateDirectory(Path.Combine(root, "b"));
                tree.ShowTree(root);
                TreeNode a = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "a");
                // A folder with subfolders first gets one child with empty text, which is replaced
                // by its real subfolders only when the node is expanded.
                Assert.Equal("", a.Nodes[0].Text);
                a.Expand();
                Assert.Equal("inner", a.Nodes[0].Text);
                Directory.Delete(root, true);
            }
        }
    }
}
