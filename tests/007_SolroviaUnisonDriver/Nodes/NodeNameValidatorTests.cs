/*
 * NodeNameValidator is checked for names that clash regardless of case under one parent. An
 * incoming name keeps its text, the existing sibling is renamed and reported through
 * OnExistingNameChanged, and later clashes take the next free suffix.
 */
using System.Collections.Generic;
using Solrovia.Unison.Driver.Node;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class NodeNameValidatorTests
    {
        [Fact]
        public void AnIncomingNameMovesAnExistingSiblingAsideAndRepeatsGetAFreeSuffix()
        {
            var renamed = new List<string>();
            var validator = new NodeNameValidator();
            validator.OnExistingNameChanged += (o, a) => renamed.Add(a.OriginalName + "->" + a.NewName);
            validator.InitialiseForParent(new[] { "door", "Door (3)" });

            Assert.Equal("Door", validator.ValidateAndCaptureName("Door"));
            Assert.Equal(new[] { "door->door (2)" }, renamed);
            // With "door (2)" and "Door (3)" taken, a further "DOOR" is given suffix 4 and renames
            // no one.
            Assert.Equal("DOOR (4)", validator.ValidateAndCaptureName("DOOR"));
            Assert.Equal("Reader", validator.ValidateAndCaptureName("Reader"));
            Assert.Single(renamed);
        }
    }
}
