using System;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// A context for generating the new node structure. Contains the staged nodes, that
    /// can either already exist or will be created once the generate is complete.
    /// </summary>
    internal class GenerationContext : IGenerationContext
    {
        private NodeStage _stage;
        private Action<int> _confirmProgress;
        internal GenerationContext(NodeStage stage, Action<int> confirmProgress)
        {
            _stage = stage;
            _confirmProgress = confirmProgress;
            // The root staged node is the only entry point; every other staged node is reached
            // from it.
            Stage = _stage.Root;
        }
        internal GenerationContext(NodeStage stage)
            : this(stage, i => { })
        {
        }

        /// <summary>
        /// The start staged node for generation. Other staged nodes can then be discoverd relative to this one.
        /// </summary>
        public IStagedNode Stage { get; private set; }

        public void ConfirmProgress(int percentage)
        {
            // The percentage is passed through unchanged; no range is checked here.
            _confirmProgress(percentage);
        }
    }
}
