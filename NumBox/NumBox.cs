/*
 * Turns a WinForms text box into a numeric entry field limited to a set count of integer and
 * decimal digits. Each key press is screened. NumBox_KeyPress lets through only backspace, digits,
 * Enter, and the minus sign or period when they are allowed. For editing keys, EvaluaTecla uses
 * EvaluaCadena to build the text as it would read after the key, and Verifica rejects the key if
 * that text breaks the digit limits. On focus loss the text is reformatted with the display
 * pattern or replaced by the default value, and on focus gain commas are stripped and all the text
 * is selected. The ValorPredeterminado and Formato setters read the digit limits when they are
 * assigned, so those limits should be set first.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace NumBox
{
    public class NumBox : TextBox
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Value shown when the text isn't numeric on focus loss; empty means there is none.
        /// </summary>
        private string _ValorPredeterminado;
        private short _NumEnteros;
        private short _NumDecimales;
        private bool _AceptaNegativo;
        private bool _TabEnter;
        /// <summary>
        /// Display pattern applied on focus loss; empty turns formatting off.
        /// </summary>
        private string _Formato;

        public NumBox()
        {
            LostFocus += NumBox_LostFocus;
            GotFocus += NumBox_GotFocus;
            KeyPress += NumBox_KeyPress;

            _ValorPredeterminado = "";
            _NumEnteros = 9;
            _NumDecimales = 2;
            _AceptaNegativo = false;
            _TabEnter = false;
            _Formato = "#,##0.00";

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public short NumDecimales
        {
            get => _NumDecimales;
            set
            {
                // Range is 0 to 8; at 0, KeyPress also refuses the period.
                if (value < 0 || value > 8)
                    throw new ArgumentOutOfRangeException();
                _NumDecimales = value;
            }
        }

        public string ValorPredeterminado
        {
            get => _ValorPredeterminado;
            set
            {
                // Blank text passes this check, but the block below then leaves the stored default
                // unchanged.
                if (!Information.IsNumeric(value) && Strings.Trim(value) != "")
                    throw new ArgumentOutOfRangeException();

                if (Strings.Trim(value) != "")
                {
                    // With 9 integer and 2 decimal digits, maximo is 999999999 plus 99/100, giving
                    // 999999999.99. The lower bound is minus that when negatives are allowed,
                    // otherwise 0.
                    decimal maximo = Conversions.ToDecimal(Strings.StrDup(_NumEnteros, "9"));
                    if (_NumDecimales > 0)
                        maximo = maximo + (Conversions.ToDecimal(Strings.StrDup(_NumDecimales, "9")) / (decimal)Math.Pow(10, _NumDecimales));
                    if (Conversions.ToDecimal(value) < Conversions.ToDecimal(Interaction.IIf(_AceptaNegativo, maximo * -1, 0)) || Conversions.ToDecimal(value) > maximo)
                        throw new ArgumentOutOfRangeException();
                    _ValorPredeterminado = value;
                }
            }
        }

        public short NumEnteros
        {
            get => _NumEnteros;
            set
            {
                // Range is 1 to 9.
                if (value <= 0 || value > 9)
                    throw new ArgumentOutOfRangeException();
                _NumEnteros = value;
            }
        }

        public bool AceptaNegativo
        {
            get => _AceptaNegativo;
            set => _AceptaNegativo = value;
        }

        public bool TabEnter
        {
            get => _TabEnter;
            set => _TabEnter = value;
        }

        public string Formato
        {
            get => _Formato;
            set
            {
                // In design mode the assignment is dropped and _Formato keeps its previous value.
                if (!DesignMode)
                {
                    string[] partes;
                    string FormatoCad = "";
                    int i = 1;
                    int t = 1;

                    value = Strings.Trim(value);
                    if (value != "")
                    {
                        // Only 0, #, comma and period may appear in the pattern.
                        if (!string.IsNullOrEmpty(Strings.Replace(Strings.Replace(Strings.Replace(Strings.Replace(value, "0", ""), "#", ""), ",", ""), ".", "")))
                            throw new ArgumentOutOfRangeException();

                        partes = Strings.Split(value, ".");

                        // Commas are copied but do not count toward i. Past the start of the
                        // pattern Mid returns "", so FormatoCad stops growing and i still counts.
                        while (i <= _NumEnteros)
                        {
                            // With NumEnteros 3 and integer pattern "#,##0", the reversed text
                            // "0##,#" yields "0", "#", "#" and stops, leaving "##0". With
                            // NumEnteros 9, all five characters are kept as "#,##0".
                            FormatoCad = Strings.Mid(Strings.StrReverse(partes[0]), t, 1) + FormatoCad;
                            if (Strings.Mid(Strings.StrReverse(partes[0]), t, 1) != ",")
                                i++;
                            t++;
                        }

                        // Each allowed decimal takes one place from the pattern's fraction,
                        // preceded by a single period, and zeros are used when the pattern has no
                        // period. With NumDecimales 3 and fraction "00", Mid returns "" for the
                        // third place, so the result is ".00".
                        for (i = 1; i <= _NumDecimales; i++)
                        {
                            if (i == 1)
                                FormatoCad += ".";
                            if (Information.UBound(partes) > 0)
                                FormatoCad += Strings.Mid(partes[1], i, 1);
                            else
                                FormatoCad += "0";
                        }
                    }
                    else
                    {
                        // A blank pattern turns off formatting in NumBox_LostFocus.
                        FormatoCad = value;
                    }

                    _Formato = FormatoCad;
                }
            }
        }

        private void NumBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            int pTecla = e.KeyChar;
            int AceptaTecla = pTecla;

            switch (pTecla)
            {
                case 8:
                case >= 48 and <= 57:
                    AceptaTecla = EvaluaTecla(pTecla);
                    break;
                // Enter is never suppressed; with TabEnter set it also sends a Tab so focus moves
                // on.
                case 13:
                    if (_TabEnter)
                        SendKeys.Send("{TAB}");
                    break;
                case 45: // Signo negativo
                    AceptaTecla = _AceptaNegativo ? EvaluaTecla(pTecla) : 0;
                    break;
                case 46: // Punto decimal
                    AceptaTecla = _NumDecimales > 0 ? EvaluaTecla(pTecla) : 0;
                    break;
                default:
                    AceptaTecla = 0;
                    break;
            }

            // EvaluaTecla returns 0 to reject a key, so a zero result marks the key as handled and
            // it never reaches the text.
            if (AceptaTecla == 0 || AceptaTecla != pTecla)
                e.Handled = true;
        }

        private int EvaluaTecla(int pKeyAscii)
        {
            try
            {
                string cadena;
                int AceptaTecla = pKeyAscii;
                // Backspace is evaluated as an empty insertion, which EvaluaCadena treats as
                // deleting before the caret. Any exception during the check rejects the key.
                cadena = pKeyAscii == 8 ? EvaluaCadena("", true) : EvaluaCadena(Strings.ChrW(pKeyAscii).ToString(), true);
                if (!Verifica(cadena))
                    AceptaTecla = 0;
                return AceptaTecla;
            }
            catch
            {
                return 0;
            }
        }

        private string EvaluaCadena(string Valor, bool esBackSpace)
        {
            string evalu;
            // Mid is 1-based, so Mid(Text, 1, SelectionStart) is the text before the selection,
            // and start SelectionStart + SelectionLength + 1 is the first character after it. The
            // selection is replaced by Valor, or removed when Valor is empty.
            if (SelectionLength > 0)
            {
                evalu = Valor == ""
                    ? Strings.Mid(Text, 1, SelectionStart) + Strings.Mid(Text, SelectionStart + SelectionLength + 1)
                    : Strings.Mid(Text, 1, SelectionStart) + Valor + Strings.Mid(Text, SelectionStart + SelectionLength + 1);
            }
            else if (SelectionStart > 0)
            {
                // With Text "123" and the caret at 1, backspace gives "" + "23" = "23", and
                // inserting "5" gives "1" + "5" + "23" = "1523". A non-backspace deletion drops
                // the character after the caret.
                evalu = Valor == ""
                    ? (esBackSpace
                        ? Strings.Mid(Text, 1, SelectionStart - 1) + Strings.Mid(Text, SelectionStart + SelectionLength + 1)
                        : Strings.Mid(Text, 1, SelectionStart) + Strings.Mid(Text, SelectionStart + 2))
                    : Strings.Mid(Text, 1, SelectionStart) + Valor + Strings.Mid(Text, SelectionStart + 1);
            }
            else
            {
                // At the start of the text, backspace removes nothing, a deletion drops the first
                // character, and an insertion is prepended.
                evalu = Valor == ""
                    ? (esBackSpace
                        ? Text
                        : Strings.Mid(Text, 2))
                    : Valor + Text;
            }
            return evalu;
        }

        private bool Verifica(string pCadena)
        {
            // A blank text, a lone minus sign or a lone period is accepted as partial input, so
            // typing can begin with them.
            if (Strings.Trim(pCadena) != "" && Strings.Trim(pCadena) != "-" && Strings.Trim(pCadena) != ".")
            {
                if (Information.IsNumeric(pCadena))
                {
                    // The sign is removed before splitting so it isn't counted as a digit. With
                    // limits 9 and 2, "-12.345" splits into "12" and "345", and the three decimals
                    // cause a rejection.
                    string[] partes = Strings.Split(Strings.Replace(pCadena, "-", ""), ".");

                    if (Strings.Len(partes[0]) > _NumEnteros)
                        return false;
                    if (Information.UBound(partes) > 0 && Strings.Len(partes[1]) > _NumDecimales)
                        return false;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private void NumBox_LostFocus(object sender, EventArgs e)
        {
            if (Enabled)
            {
                if (_Formato != "")
                {
                    // With the pattern "#,##0.00", "1234.5" becomes "1,234.50". Non-numeric text
                    // becomes the formatted default, or is left as is when there is no default.
                    if (Information.IsNumeric(Text))
                        Text = Strings.Format(Conversions.ToDecimal(Text), _Formato);
                    else if (_ValorPredeterminado != "")
                        Text = Strings.Format(Conversions.ToDecimal(_ValorPredeterminado), _Formato);
                }
                else if (!Information.IsNumeric(Text))
                {
                    // Without a pattern, non-numeric text is replaced by the default, which may be
                    // empty.
                    Text = _ValorPredeterminado;
                }
            }
        }

        private void NumBox_GotFocus(object sender, EventArgs e)
        {
            // Removes the commas the display pattern added so the text is edited as plain digits.
            // Selecting all of it lets the first key typed replace it.
            Text = Strings.Replace(Text, ",", "");
            SelectionStart = 0;
            SelectionLength = Text.Length;
        }
    }
}
