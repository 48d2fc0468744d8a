/*
 * Checks the ParameterExtension helpers that turn access mode, visibility and value representation
 * into text and back, and that read a parameter's type and descriptive properties. The first test
 * converts each enum value to text and back. The second feeds the parsers texts they must refuse.
 * The last two build fakes and empty parameters and read them through the extension getters, first
 * with no advanced properties and then with some set.
 */
using System;
using System.Linq;
using Basler.Pylon;
using Basler.Pylon.Controls.Common.ParameterPropertyEnums;
using Basler.Pylon.Controls.Common.Parameters;
using Xunit;

namespace ElveDex.Tests.Basler
{
    public class ParameterExtensionTests
    {
        [Fact]
        public void Text_forms_of_access_mode_visibility_and_representation_read_back_unchanged()
        {
            // Invisible is left out of the access-mode round trip, so this test says nothing about
            // how its text reads back.
            foreach (var mode in Enum.GetValues(typeof(ParameterAccessMode)).Cast<ParameterAccessMode>().Where(x => x != ParameterAccessMode.Invisible))
                Assert.Equal(mode, ParameterExtension.ConvertToAccessMode(ParameterExtension.ConvertFromAccessMode(mode)));
            foreach (ParameterVisibility visibility in Enum.GetValues(typeof(ParameterVisibility)))
                Assert.Equal(visibility, ParameterExtension.ConvertToVisibility(ParameterExtension.ConvertFromVisibility(visibility)));
            foreach (ParameterValueRepresentation representation in Enum.GetValues(typeof(ParameterValueRepresentation)))
                Assert.Equal(representation, ParameterExtension.ConvertToValueRepresentation(ParameterExtension.ConvertFromValueRepresentation(representation)));

            Assert.Equal("RO", ParameterExtension.ConvertFromAccessMode(ParameterAccessMode.ReadOnly));
        }

        [Fact]
        public void Unknown_texts_are_rejected()
        {
            // Assert.Throws<Exception> passes only when the thrown type is exactly
            // System.Exception and not a subclass, so the parsers must throw that base type;
            // lowercase "rw" is refused although "RW" is accepted below.
            Assert.Throws<Exception>(() => ParameterExtension.ConvertToAccessMode("rw"));
            Assert.Throws<Exception>(() => ParameterExtension.ConvertToVisibility(null));
            // "Undefined" is refused even though the round trip above also covers the Undefined
            // value, so that value's text form must be something else.
            Assert.Throws<Exception>(() => ParameterExtension.ConvertToValueRepresentation("Undefined"));
        }

        [Fact]
        public void The_type_comes_from_the_parameter_interface_or_else_from_an_empty_parameter()
        {
            Assert.Equal(ParameterType.Float, new FakeFloatParameter("Gain").GetParameterType());
            Assert.Equal(ParameterType.Enumeration, new FakeEnumParameter("PixelFormat").GetParameterType());
            // An empty parameter declared as String reports StringNode, so the getter maps the
            // declared type rather than handing it back unchanged.
            Assert.Equal(ParameterType.StringNode, new EmptyParameter(ParameterType.String, "DeviceUserID").GetParameterType());
            // A plain parameter with neither a float nor an enumeration interface falls through to
            // Unknown.
            Assert.Equal(ParameterType.Unknown, new FakeParameter("Root").GetParameterType());
        }

        [Fact]
        public void Advanced_properties_win_over_the_empty_parameter_and_missing_ones_give_defaults()
        {
            // The fake is built with null as its second argument and no advanced properties, so
            // each getter below must fall back to Undefined or an empty string.
            var parameter = new FakeParameter("Gain", null);
            Assert.Equal(ParameterVisibility.Undefined, parameter.GetVisibility());
            Assert.Equal(ParameterAccessMode.Undefined, parameter.GetAccessMode());
            Assert.Equal(ParameterValueRepresentation.Undefined, parameter.GetParameterValueRepresentation());
            Assert.Equal(string.Empty, parameter.GetDisplayName());
            Assert.Equal(string.Empty, parameter.GetDescription());

            // Once these keys are set, the getters parse their texts, so "RW" must read back as
            // ReadWrite and "Expert" as Expert.
            parameter.Properties[AdvancedParameterAccessKey.Visibility] = "Expert";
            parameter.Properties[AdvancedParameterAccessKey.AccessMode] = "RW";
            parameter.Properties[AdvancedParameterAccessKey.Representation] = "Logarithmic";
            parameter.Properties[AdvancedParameterAccessKey.DisplayName] = "Gain (dB)";
            Assert.Equal(ParameterVisibility.Expert, parameter.GetVisibility());
            Assert.Equal(ParameterAccessMode.ReadWrite, parameter.GetAccessMode());
            Assert.Equal(ParameterValueRepresentation.Logarithmic, parameter.GetParameterValueRepresentation());
            Assert.Equal("Gain (dB)", parameter.GetDisplayName());

            // An empty parameter takes its representation from the constructor but has no
            // visibility, which reads as Undefined.
            var empty = new EmptyParameter(ParameterType.Integer, "Width", ParameterValueRepresentation.HexNumber);
            Assert.Equal(ParameterValueRepresentation.HexNumber, empty.GetParameterValueRepresentation());
            Assert.Equal(ParameterVisibility.Undefined, empty.GetVisibility());
        }
    }
}
