/*
 * Reports whether a category's enum field carries LogToFileAttribute, looked up by reflection on
 * its name.
 */
namespace Solrovia.Unison.Common.Logging.Extensions
{
    public static class UnisonLogCategoryExtensions
    {
        public static bool DefaultLogToFile(this UnisonLogCategory logCategory) 
            => typeof(UnisonLogCategory).GetField(logCategory.ToString())
            .IsDefined(typeof(LogToFileAttribute), false);
    }
}
