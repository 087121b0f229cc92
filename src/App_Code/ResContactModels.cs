/*Request ve Response veri yapıları
 */

public struct ResContact
{
    /// <summary>
    /// Plain strings, with no format check on Email or Phone here.
    /// </summary>
    public string Email;
    public string Phone;
}
