/*
 * Builds a window with four captioned boxes and runs it: three NumBox controls set up in different
 * ways, and a plain TextBox to compare them with.
 */
using System;
using System.Windows.Forms;

namespace NumBox.Example
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "NumBox", Width = 420, Height = 200 };
            AddRow(form, "4 integers, 2 decimals, negatives, default 0",
                new NumBox { NumEnteros = 4, NumDecimales = 2, AceptaNegativo = true, ValorPredeterminado = "0" });
            AddRow(form, "Default settings", new NumBox());
            AddRow(form, "Whole numbers, Enter moves on",
                new NumBox { NumDecimales = 0, Formato = "#,##0", TabEnter = true });
            AddRow(form, "Plain text box", new TextBox());
            Application.Run(form);
        }

        private static void AddRow(Form form, string caption, TextBox box)
        {
            // Each row adds two controls, a label and its box, so Count / 2 is the row index; the
            // third row sees four controls and sits at 10 + 2 * 35 = 80.
            int top = 10 + form.Controls.Count / 2 * 35;
            form.Controls.Add(new Label { Text = caption, Left = 10, Top = top + 3, Width = 260 });
            box.SetBounds(275, top, 120, 25);
            form.Controls.Add(box);
        }
    }
}
