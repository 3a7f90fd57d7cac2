/*
 * Drives NumBox through TestBox, a subclass that calls the protected key and focus handlers
 * directly, so typing, formatting on focus changes and setting checks can be tested without a
 * user. Only the TabEnter test shows a form and runs a message loop, where a timer does the work
 * once the window exists. Parallel test runs are turned off for the whole assembly.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NumBox.Tests
{
    public class NumBoxTests
    {
        // Raises the events that a form raises, and types each key that the box accepts.
        private class TestBox : NumBox
        {
            /// <summary>
            /// Returns whether NumBox let the key through. An accepted key other than backspace or
            /// Enter is written over the selection, as a real box would do, so backspace and Enter
            /// never change Text here.
            /// </summary>
            public bool Press(char key)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                OnKeyPress(e);
                if (!e.Handled && key != '\b' && key != '\r')
                    SelectedText = key.ToString();
                return !e.Handled;
            }

            public void Type(string keys)
            {
                foreach (char key in keys)
                    Press(key);
            }

            public void RaiseGotFocus() => OnGotFocus(EventArgs.Empty);

            public void RaiseLostFocus() => OnLostFocus(EventArgs.Empty);
        }

        [Fact]
        public void TypingKeepsDigitsWithinTheLimitsAndSwallowsOtherKeys()
        {
            TestBox box = new TestBox { NumEnteros = 4, NumDecimales = 2 };

            // 'a' is swallowed, '5' is refused as a fifth whole digit, the point is kept, and '8'
            // would be a third decimal.
            box.Type("12a345.678");

            Assert.Equal("1234.67", box.Text);
            // AceptaNegativo is off by default, so the minus is refused while backspace passes.
            Assert.False(box.Press('-'));
            Assert.True(box.Press('\b'));
        }

        [Fact]
        public void MinusNeedsAceptaNegativoAndPointNeedsDecimals()
        {
            TestBox box = new TestBox { NumDecimales = 0, AceptaNegativo = true };

            // With no decimals allowed, the point is dropped, which gives -125.
            box.Type("-12.5");

            Assert.Equal("-125", box.Text);
        }

        [Fact]
        public void TypedKeyReplacesTheSelection()
        {
            TestBox box = new TestBox { NumEnteros = 4, NumDecimales = 0, Text = "1234" };
            box.Select(0, 2);

            // The box already holds four digits, yet '9' is accepted because it replaces the two
            // selected ones.
            Assert.True(box.Press('9'));
            Assert.Equal("934", box.Text);
        }

        [Fact]
        public void LeavingFormatsTheTypedValueOrFallsBackToTheDefault()
        {
            TestBox box = new TestBox();
            // With default settings the box takes six whole digits and two decimals, and leaving
            // the box adds group separators.
            box.Type("123456.78");
            box.RaiseLostFocus();
            Assert.Equal("123,456.78", box.Text);

            box.ValorPredeterminado = "5";
            // An empty box falls back to ValorPredeterminado, shown with two decimals.
            box.Text = "";
            box.RaiseLostFocus();
            Assert.Equal("5.00", box.Text);
        }

        [Fact]
        public void EnteringStripsSeparatorsAndSelectsTheText()
        {
            TestBox box = new TestBox { Text = "1,234.50" };

            box.RaiseGotFocus();

            Assert.Equal("1234.50", box.Text);
            Assert.Equal(0, box.SelectionStart);
            // Seven is the full length of 1234.50, so all of it is selected.
            Assert.Equal(7, box.SelectionLength);
        }

        [Fact]
        public void SettingsRejectValuesOutsideTheirRules()
        {
            NumBox box = new NumBox { NumEnteros = 3, NumDecimales = 1 };

            Assert.Throws<ArgumentOutOfRangeException>(() => box.NumEnteros = 0);
            Assert.Throws<ArgumentOutOfRangeException>(() => box.NumEnteros = 10);
            Assert.Throws<ArgumentOutOfRangeException>(() => box.NumDecimales = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => box.NumDecimales = 9);
            Assert.Throws<ArgumentOutOfRangeException>(() => box.ValorPredeterminado = "abc");
            // 1000 has four whole digits against a limit of three; -1 fails because negatives are
            // off by default.
            Assert.Throws<ArgumentOutOfRangeException>(() => box.ValorPredeterminado = "1000");
            Assert.Throws<ArgumentOutOfRangeException>(() => box.ValorPredeterminado = "-1");
            Assert.Throws<ArgumentOutOfRangeException>(() => box.Formato = "#,##0.0x");
            box.NumEnteros = 9;
            Assert.Throws<ArgumentOutOfRangeException>(() => box.ValorPredeterminado = "1000000000");
        }

        [Fact]
        public void FormatoIsTrimmedToTheDigitLimits()
        {
            NumBox box = new NumBox { NumEnteros = 3, NumDecimales = 1, Formato = "#,##0.00" };

            // The group separator and the second decimal place are cut to fit three whole digits
            // and one decimal.
            Assert.Equal("##0.0", box.Formato);
            box.Formato = "#,##0";
            Assert.Equal("##0.0", box.Formato);
            box.NumEnteros = 9;
            // Runs on a task with a time limit, so a setter that never returns fails the test
            // instead of hanging the run.
            Assert.True(Task.Run(() => box.Formato = ",##0").Wait(5000));
            Assert.Equal(",##0.0", box.Formato);
        }

        [Fact]
        public void EnterMovesFocusToTheNextControlWhenTabEnterIsOn()
        {
            Form form = new Form();
            TestBox box = new TestBox { TabEnter = true };
            TextBox next = new TextBox { Top = 30 };
            form.Controls.Add(box);
            form.Controls.Add(next);
            // Focus needs a shown form, so the first tick focuses the box and presses Enter, and
            // the second tick records where focus went and closes the form, which ends
            // Application.Run.
            Timer timer = new Timer { Interval = 300 };
            int ticks = 0;
            bool nextFocused = false;
            timer.Tick += (sender, e) =>
            {
                if (++ticks == 1)
                {
                    box.Focus();
                    box.Press('\r');
                    return;
                }
                timer.Stop();
                nextFocused = next.Focused;
                form.Close();
            };
            timer.Start();

            Application.Run(form);

            Assert.True(nextFocused);
        }
    }
}
