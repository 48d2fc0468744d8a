/*
 * Checks the command-line pieces: the named-pipe address built from an instance name, and the
 * Options type that CommandLineParser fills from arguments and DataContractSerializer carries to a
 * running instance.
 */
using System.IO;
using System.Runtime.Serialization;
using CommandLine;
using ElveDex.CommandLine;
using Xunit;

namespace ElveDex.Tests.CommandLine
{
    public class CommandLineTests
    {
        [Fact]
        public void Service_address_names_the_instance()
        {
            Assert.Equal("net.pipe://localhost/ElveDex/default", CommandLineServiceAddress.GetServiceBaseUriForIntance().ToString());
            // A missing or whitespace name falls back to "default", and any other name is appended
            // to the path.
            Assert.Equal("net.pipe://localhost/ElveDex/default", CommandLineServiceAddress.GetServiceBaseUriForIntance(" ").ToString());
            Assert.Equal("net.pipe://localhost/ElveDex/second", CommandLineServiceAddress.GetServiceBaseUriForIntance("second").ToString());
        }

        [Fact]
        public void Parsed_options_survive_the_trip_to_a_running_instance()
        {
            // -o takes every value after it, so both file names land in OpenFiles, and
            // --resetlayout is a switch.
            var parsed = Parser.Default.ParseArguments<Options>(new[] { "-u", "de-DE", "-i", "two", "-o", "a.png", "b.mvisx", "--resetlayout" });
            var options = ((Parsed<Options>)parsed).Value;
            Assert.Equal(new[] { "a.png", "b.mvisx" }, options.OpenFiles);

            // The options are written and read back with DataContractSerializer; each parsed
            // value, and the unset ResetSettings, must come through unchanged.
            var serializer = new DataContractSerializer(typeof(Options));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, options);
            stream.Position = 0;
            var copy = (Options)serializer.ReadObject(stream);

            Assert.Equal("de-DE", copy.UICulture);
            Assert.Equal("two", copy.Instance);
            Assert.Equal(new[] { "a.png", "b.mvisx" }, copy.OpenFiles);
            Assert.True(copy.ResetLayout);
            Assert.False(copy.ResetSettings);
        }
    }
}
