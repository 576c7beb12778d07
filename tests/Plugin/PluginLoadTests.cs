/*
 * Loads every object the plug-in registers with the Grasshopper server and checks that each one
 * can be created and laid out, and that each component has at least one parameter.
 */
using System;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Xunit;

namespace Tests.Plugin
{
    public class PluginLoadTests : Host.Test
    {
        [Fact]
        public void EveryObjectOfThePluginIsCreatedWithItsParametersAndAttributes()
        {
            var server = Host.server;
            // Single fails the test unless exactly one library named pelrora is loaded.
            var library = server.Libraries.Single(l => l.Name == "pelrora");
            Assert.Equal(24, library.Icon.Width);
            var proxies = server.ObjectProxies.ToList();
            Assert.True(proxies.Count > 40, $"only {proxies.Count} objects found");
            foreach (var proxy in proxies)
            {
                var obj = proxy.CreateInstance();
                obj.CreateAttributes();
                // Layout must run before Bounds is read. An object whose layout gives empty bounds
                // fails the test, with its name as the message.
                obj.Attributes.PerformLayout();
                Assert.False(obj.Attributes.Bounds.IsEmpty, obj.Name);
                if (obj is IGH_Component component)
                {
                    Assert.True(component.Params.Input.Count + component.Params.Output.Count > 0, obj.Name);
                }
            }
            Assert.NotNull(server.EmitObject(new Guid("e5409822-abb5-46ae-8920-8c5519632529")));
        }
    }
}
