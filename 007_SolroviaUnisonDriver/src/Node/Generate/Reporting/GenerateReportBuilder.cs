/*
 * Gathers the failures and dirty properties of a generate run one at a time, and takes the
 * created, modified and deleted node pks as whole arrays. Build then turns them into an
 * IGenerateReport, and it can be called again to get a fresh report of everything added so far.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Node.Generate.Reporting
{
    /// <summary>
    /// Collects the failures, dirty properties and node keys of a generate run into a report.
    /// </summary>
    internal class GenerateReportBuilder
    {
        private readonly List<IGenerateFailure> _failures = new List<IGenerateFailure>();
        private readonly List<IDirtyProperty> _dirtyProperties = new List<IDirtyProperty>();

        /// <summary>
        /// These start empty rather than null, so a report built before the caller sets them lists
        /// no nodes.
        /// </summary>
        public int[] CreatedNodes { get; set; } = new int[0];
        public int[] ModifiedNodes { get; set; } = new int[0];
        public int[] DeletedNodes { get; set; } = new int[0];

        public void AddFailure(IGenerateFailure failure)
        {
            _failures.Add(failure);
        }

        public void AddDirtyProperty(IDirtyProperty dirtyProperty)
        {
            _dirtyProperties.Add(dirtyProperty);
        }

        /// <summary>
        /// The report holds copies, so later additions do not change it.
        /// </summary>
        public IGenerateReport Build()
        {
            // Failures and dirty properties are copied into new arrays, so later AddFailure or
            // AddDirtyProperty calls do not reach this report; the node pk arrays are passed on as
            // the same instances.
            return new GenerateReport
            {
                Failures = _failures.ToArray(),
                DirtyProperties = _dirtyProperties.ToArray(),
                CreatedNodes = CreatedNodes,
                ModifiedNodes = ModifiedNodes,
                DeletedNodes = DeletedNodes
            };
        }

        /// <summary>
        /// A plain holder of the values, and only Build fills it.
        /// </summary>
        private class GenerateReport : IGenerateReport
        {
            public IEnumerable<IGenerateFailure> Failures { get; set; }
            public IEnumerable<IDirtyProperty> DirtyProperties { get; set; }
            public IEnumerable<int> CreatedNodes { get; set; }
            public IEnumerable<int> ModifiedNodes { get; set; }
            public IEnumerable<int> DeletedNodes { get; set; }
        }
    }
}
