/*
 * Checks ParameterNodeBuilder.Build, which walks a camera's category and selector relations from a
 * named root and yields a node tree filtered by user level. The shared fake camera mixes
 * categories, a selector whose selected parameters overlap a category, and parameters at guru
 * level, without visibility or without a typed interface, so each test can show which of them
 * survive at a given level. A missing or hidden root gives null, and a parameter reached twice
 * under selectors is kept once.
 */
using System.Collections.Generic;
using System.Linq;
using Basler.Pylon;
using Basler.Pylon.Controls.Common.ParameterPropertyEnums;
using Basler.Pylon.Controls.Common.Parameters;
using Xunit;

namespace ElveDex.Tests.Basler
{
    public class ParameterTreeTests
    {
        /// <summary>
        /// Root holds two categories, a guru parameter and one without visibility; the trigger
        /// selector selects two parameters, one of which is also listed in its category.
        /// </summary>
        private static FakeCamera CreateCamera()
        {
            // The display name set here is what GetParameterNodeNames pairs with the key, giving
            // "ExposureTime/Exposure Time" in the first test.
            var exposure = new FakeFloatParameter("ExposureTime");
            exposure.Properties[AdvancedParameterAccessKey.DisplayName] = "Exposure Time";
            return new FakeCamera()
                .Add(new FakeParameter("Root"), ParameterRelation.Category, "ImageFormat", "AcquisitionControl", "Secret", "NoVisibility")
                .Add(new FakeParameter("ImageFormat"), ParameterRelation.Category, "Width", "PixelFormat", "Opaque")
                .Add(new FakeParameter("AcquisitionControl"), ParameterRelation.Category, "TriggerSelector", "TriggerMode", "ExposureTime")
                .Add(new FakeFloatParameter("Secret", "Guru"))
                .Add(new FakeFloatParameter("NoVisibility", null))
                .Add(new FakeFloatParameter("Width"))
                .Add(new FakeEnumParameter("PixelFormat"))
                .Add(new FakeParameter("Opaque"))
                .Add(new FakeEnumParameter("TriggerSelector"), ParameterRelation.Selector, "TriggerMode", "TriggerSource")
                .Add(new FakeEnumParameter("TriggerMode"), ParameterRelation.SelectorReverse, "TriggerSelector")
                .Add(new FakeEnumParameter("TriggerSource"))
                .Add(exposure);
        }

        [Fact]
        public void Build_makes_the_tree_of_categories_selectors_and_leaves_the_user_level_shows()
        {
            // At Beginner, Secret (guru) and NoVisibility drop out, and Opaque, which has no typed
            // interface, is missing from ImageFormat too.
            var root = ParameterNodeBuilder.Build(CreateCamera(), "Root", ParameterVisibility.Beginner);

            // Names come in pre-order without the root itself: each category, then its children;
            // TriggerMode appears once, under TriggerSelector, although AcquisitionControl also
            // lists it.
            Assert.Equal(
                new[]
                {
                    "ImageFormat", "Width", "PixelFormat",
                    "AcquisitionControl", "TriggerSelector", "TriggerMode", "TriggerSource", "ExposureTime/Exposure Time"
                },
                root.GetParameterNodeNames().Select(x => x.Key == x.Value ? x.Key : x.Key + "/" + x.Value));
            Assert.Equal(ParameterRelationType.Category, root.ParameterRelation);
            // Index 1 is AcquisitionControl, since Secret and NoVisibility never become children
            // at this level.
            var acquisition = root.Children[1];
            Assert.Equal(ParameterRelationType.Category, acquisition.ParameterRelation);
            Assert.Equal(ParameterRelationType.Selector, acquisition.Children[0].ParameterRelation);
            Assert.Equal(ParameterRelationType.Leaf, acquisition.Children[0].Children[0].ParameterRelation);
            Assert.Equal(ParameterType.Enumeration, acquisition.Children[0].ParameterNodeType);
            Assert.Equal(ParameterRelationType.Leaf, root.Children[0].Children[1].ParameterRelation);
        }

        [Fact]
        public void A_higher_user_level_shows_more_but_never_parameters_without_visibility()
        {
            var guru = ParameterNodeBuilder.Build(CreateCamera(), "Root", ParameterVisibility.Guru);

            var names = guru.Children.Select(x => x.Name).ToList();
            // NoVisibility stays out even at Guru, so a missing visibility is not treated as the
            // lowest level.
            Assert.Equal(new[] { "ImageFormat", "AcquisitionControl", "Secret" }, names);
        }

        [Fact]
        public void Build_gives_no_tree_for_a_missing_or_hidden_root()
        {
            var camera = CreateCamera().Add(new FakeParameter("Hidden", "Guru")).Add(new FakeParameter("Unset", null));

            Assert.Null(ParameterNodeBuilder.Build(camera, "Missing"));
            Assert.Null(ParameterNodeBuilder.Build(camera, "Hidden", ParameterVisibility.Expert));
            // No level is passed here, yet a root without visibility still gives null.
            Assert.Null(ParameterNodeBuilder.Build(camera, "Unset"));
        }

        [Fact]
        public void Under_a_selector_a_parameter_reached_twice_is_kept_only_at_its_last_place()
        {
            // Gain is selected by GainSelector directly and again through GainSub, so the builder
            // meets it twice.
            var camera = new FakeCamera()
                .Add(new FakeEnumParameter("GainSelector"), ParameterRelation.Selector, "Gain", "GainSub")
                .Add(new FakeFloatParameter("Gain"))
                .Add(new FakeEnumParameter("GainSub"), ParameterRelation.Selector, "Gain");

            var root = ParameterNodeBuilder.Build(camera, "GainSelector");

            // Gain comes only after GainSub, at the place it was reached last, and not as
            // GainSelector's first child.
            Assert.Equal(new[] { "GainSub", "Gain" }, root.GetParameterNodeNames().Select(x => x.Key));
        }
    }
}
