using Solrovia.Unison.Driver.Node;
using Xunit;

namespace Tests.Driver.Nodes
{
    public class NodeNameValidatorTests
    {
        [Fact]
        public void TakenNamesGetTheFirstFreeSuffixIgnoringCase()
        {
            var validator = new NodeNameValidator();
            validator.InitialiseForParent(new[] { "Door", "door (2)" });

            Assert.Equal("Door (3)", validator.ValidateAndCaptureName("Door"));
            Assert.Equal("DOOR (4)", validator.ValidateAndCaptureName("DOOR"));
            Assert.Equal("Reader", validator.ValidateAndCaptureName("Reader"));
        }
    }
}
