/*
 * Extension methods that turn schema settings (a boolean, a visibility value, a URL string) into
 * the flag and category enums. Each method builds its result only from its arguments and shares no
 * state, so calls can come in any order.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema
{
    public static class SchemaConversionExtensions
    {
        public static EventFlags ToBlockableEventFlags(this bool isDefaultBlockable)
        {
            if (isDefaultBlockable == false)
                return EventFlags.None;

            return EventFlags.DefaultBlockable;
        }

        /// <summary>
        /// Maps visibility onto the active and passive mode bits. Always sets both bits, so a test
        /// for either one succeeds. Any value not listed falls to default and yields None, the same
        /// as Never.
        /// </summary>
        public static EventFlags ToVisibilityEventFlags(this NodeStatusVisibility eventVisibility)
        {
            switch (eventVisibility)
            {
                case NodeStatusVisibility.Never:
                    return EventFlags.None;
                
                case NodeStatusVisibility.WhenNotDefault:
                    return EventFlags.ActiveMode;

                case NodeStatusVisibility.WhenDefault:
                    return EventFlags.PassiveMode;
                
                case NodeStatusVisibility.Always:
                    return EventFlags.ActiveMode | EventFlags.PassiveMode;

                default:
                    return EventFlags.None;
            }
        }
        
        /// <summary>
        /// When isInputOutput is true, InputOutput replaces the given category; otherwise the
        /// category comes back unchanged.
        /// </summary>
        public static NodeTypeCategory ToNodeTypeCategory(this NodeTypeCategory nodeCategory, bool isInputOutput)
        {
            if (isInputOutput)
                return NodeTypeCategory.InputOutput;
            return nodeCategory;
        }
        
        /// <summary>
        /// Editable is always added to the incoming flags. Root takes precedence: with isRoot and
        /// isFolder both true, only Root is added, not Folder or CanHaveChildren.
        /// </summary>
        public static NodeTypeFlags ToNodeTypeFlags(this NodeTypeFlags flags, bool isRoot, bool isFolder)
        {
            NodeTypeFlags newFlags = flags|NodeTypeFlags.Editable;
            
            if (isRoot)
            {
                newFlags |= NodeTypeFlags.Root;
            }
            else if (isFolder)
            {
                newFlags |= NodeTypeFlags.CanHaveChildren;
                newFlags |= NodeTypeFlags.Folder;
            }
            
            return newFlags;
        }

        /// <summary>
        /// CustomPPageResult is added only for a non-null, non-empty URL, and every other bit of
        /// value is kept. For example, "" returns value unchanged.
        /// </summary>
        public static MethodFlags ToMethodFlags(this MethodFlags value, string ppageResultUrl)
        {
            MethodFlags newValue = value;
            
            if (string.IsNullOrEmpty(ppageResultUrl) == false)
                newValue |= MethodFlags.CustomPPageResult;
            
            return newValue;
        }
    }
}
