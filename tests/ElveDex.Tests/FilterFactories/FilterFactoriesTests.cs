/*
 * Creates each factory's parameter editor and drives it, directly and through
 * GraphicParametersEditorViewModel, the dialog that wraps it. The tests check editor values
 * against the parameters the editor produces, and check the dialog's OK and Cancel results.
 */
using System;
using System.Threading.Tasks;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Factories;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;
using Xunit;

namespace ElveDex.Tests.FilterFactories
{
    public class FilterFactoriesTests
    {
        /// <summary>Each parameterised factory's editor starts at the neutral value, returns to it on
        /// Reset, and its parameters are the type the factory's filter takes.</summary>
        [Theory]
        [InlineData(typeof(AdjustHSLFactory), "H", 0.5f, 0f)]
        [InlineData(typeof(AdjustRGBFactory), "G", 0.5f, 0f)]
        [InlineData(typeof(BrightnessContrastFactory), "Contrast", 0.5f, 0f)]
        [InlineData(typeof(GammaFactory), "Gamma", 2.2, 1.0)]
        [InlineData(typeof(GaussianBlurFactory), "Radius", 7.0, 3.0)]
        public void Editor_FeedsFilterAndResets(Type factoryType, string property, object edited, object neutral)
        {
            var factory = (IGraphicFilterFactory)Activator.CreateInstance(factoryType);
            var editor = factory.CreateParametersEditor(null);
            var editorProperty = editor.GetType().GetProperty(property);
            // Assert.Equal(object, object) compares the boxed values, so each InlineData value
            // must have the property's own type: float for the HSL, RGB and contrast editors,
            // double for gamma and radius.
            Assert.Equal(neutral, editorProperty.GetValue(editor));

            editorProperty.SetValue(editor, edited);
            // The parameters are a new object, read back by the same property name, so the editor
            // and its parameters must name the value alike.
            var parameters = editor.InstantiateCurrentParameters();
            Assert.Equal(edited, parameters.GetType().GetProperty(property).GetValue(parameters));
            Assert.NotNull(factory.CreateFilter(parameters));

            var dialog = new GraphicParametersEditorViewModel(editor, factory.DisplayName);
            dialog.ResetCommand.Execute(null);
            Assert.Equal(neutral, editorProperty.GetValue(editor));
        }

        /// <summary>The editor dialog closes with true on OK and false on Cancel; the image editor
        /// applies the filter only on true.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void EditorDialog_ClosesWithOkOrCancel(bool ok)
        {
            var factory = new GammaFactory();
            var dialog = new GraphicParametersEditorViewModel(factory.CreateParametersEditor(null), factory.DisplayName);
            // The result is nullable, so the initial null tells a missing event apart from a false
            // result.
            bool? result = null;
            dialog.ClosedAsync += (sender, e) =>
            {
                result = e.Result;
                // The handler must return a Task; a completed one is enough.
                return Task.FromResult(0);
            };

            (ok ? dialog.OkCommand : dialog.CancelCommand).Execute(null);

            Assert.True(dialog.IsClosed);
            Assert.Equal(ok, result);
            // The title comes from the factory's DisplayName.
            Assert.Equal("Gamma", dialog.Title);
        }
    }
}
