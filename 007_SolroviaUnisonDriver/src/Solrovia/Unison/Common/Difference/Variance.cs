namespace Solrovia.Unison.Common.Difference
{
    /// <summary>
    /// One property whose value differs between the two compared objects.
    /// </summary>
    public class Variance
    {
        public string PropertyName { get; set; }

        public object LeftHandSideValue { get; set; }

        public object RighHandSideValue { get; set; }
    }
}
