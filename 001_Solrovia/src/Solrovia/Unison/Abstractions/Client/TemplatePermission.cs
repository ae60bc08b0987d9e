namespace Solrovia.Unison.Abstractions.Client
{
    public enum TemplatePermission
    {
        /// <summary>
        /// Show and edit rights come in pairs: an even value shows a field and the next odd value
        /// edits it.
        /// </summary>
        ShowName = 0, // Identify, show name field
        EditName = 1, // Edit name field

        ShowSettings = 2, // Show settings field
        EditSettings = 3  // Edit settings field
    }
}
