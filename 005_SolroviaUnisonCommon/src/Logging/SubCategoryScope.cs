/*
 * Carries a sub-category name as an immutable object, and because the constructor is private,
 * instances are made only through Create.
 */
namespace Solrovia.Unison.Common.Logging
{
    public class SubCategoryScope
    {
        private SubCategoryScope(string subCategoryName)
        {
            SubCategoryName = subCategoryName;
        }

        public string SubCategoryName { get; }

        public static SubCategoryScope Create(string subCategoryName)
        {
            return new SubCategoryScope(subCategoryName);
        }
    }
}
