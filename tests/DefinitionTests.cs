using EvneNor;
using Xunit;

namespace EvneNor.Tests
{
    public class DefinitionTests
    {
        [Fact]
        public void NewDefinitionLoadsIconAndIds()
        {
            EvneNorDefinition definition = new EvneNorDefinition();
            Assert.Equal(EvneNorDefinition.pluginId, definition.Id);
            Assert.NotNull(definition.Icon);
        }
    }
}
