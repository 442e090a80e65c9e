/*
 * A text box that drops typed characters that can't be part of a number, and parses its text as an
 * int or a decimal on request. Only single keystrokes are filtered, so the text as a whole is not
 * checked until a value property parses it.
 */
namespace MMO
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;

    public class NumericTextBox : TextBox
    {
        private bool allowSpace;

        /// <summary>
        /// The base handler runs first, so KeyPress subscribers see every key. Each character is
        /// compared, as a one-character string, with the current culture's digits, separators and
        /// negative sign. Any character that is not accepted is marked handled and never reaches
        /// the text.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) 
        {
            base.OnKeyPress(e);

            NumberFormatInfo numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
            string groupSeparator = numberFormatInfo.NumberGroupSeparator;
            string negativeSign = numberFormatInfo.NegativeSign;
            string keyInput = e.KeyChar.ToString();

            if (Char.IsDigit(e.KeyChar))
                // Digits are OK
                return;

            else if (keyInput.Equals(decimalSeparator) || keyInput.Equals(groupSeparator) || keyInput.Equals(negativeSign))
                // Separators and negative sign are OK
                return;

            else if (Char.IsControl(e.KeyChar))
                // Backspace and the clipboard and select-all shortcuts are OK
                return;

            else if (this.allowSpace && e.KeyChar == ' ')
                return;

            // Don't allow this character
            e.Handled = true;
        }

        public int IntValue
        {
            get{return Int32.Parse(this.Text, NumberStyles.Integer | NumberStyles.AllowThousands);}
        }

        public decimal DecimalValue
        {
            get{return Decimal.Parse(this.Text);}
        }

        public bool AllowSpace
        {
            set{this.allowSpace = value;}
            get{return this.allowSpace;}
        }
    }
}
