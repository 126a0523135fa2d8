/*
 * Declares two enums naming text box input modes and mask formats.
 */
namespace WpfApp.Control
{
    public enum TextBoxInputMode
    {
        None,
        DecimalInput,
        DigitInput
    }

    public enum TextBoxMask
    {
        Phone10Digit,
        SSN
    }
}
