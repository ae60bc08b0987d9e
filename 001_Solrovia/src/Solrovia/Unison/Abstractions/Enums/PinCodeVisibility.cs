namespace Solrovia.Unison.Abstractions.Enums
{
    /// <summary>
    /// Defines how pin Code priperty should be presented
    /// </summary>
    public enum PinCodeVisibility
    {
        /// <summary>
        /// Hidden is 0, so the pin code is masked when no value is set.
        /// </summary>
        Hidden = 0,

        Visible = 1,

        OnMouseOver = 2
    }
}
