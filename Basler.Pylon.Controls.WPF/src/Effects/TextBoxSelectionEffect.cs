/*
 * A WPF pixel-shader effect with four brush inputs, Input, Foreground, SelectionBrush and
 * Background, bound to sampler registers 0 to 3. The compiled shader is loaded at most once, from
 * a resource in this assembly, and every instance shares it. Each constructor assigns that shared
 * shader and then pushes the current value of each sampler property so the registers are set
 * before the first render. If loading throws NotSupportedException, the shared shader is null and
 * instances are left without a PixelShader. A NotSupportedException thrown during construction is
 * swallowed in the same way.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Basler.Pylon.Controls.WPF.Effects
{
    public class TextBoxSelectionEffect : ShaderEffect
    {
        /// <summary>
        /// Each sampler property binds one shader register (0 to 3) and samples with nearest
        /// neighbor, so pixels are read without interpolation.
        /// </summary>
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof (TextBoxSelectionEffect), 0, SamplingMode.NearestNeighbor);

        public static readonly DependencyProperty ForegroundProperty = RegisterPixelShaderSamplerProperty("Foreground",
                                                                                                           typeof (
                                                                                                               TextBoxSelectionEffect
                                                                                                               ), 1, SamplingMode.NearestNeighbor);

        public static readonly DependencyProperty SelectionBrushProperty =
            RegisterPixelShaderSamplerProperty("SelectionBrush", typeof (TextBoxSelectionEffect), 2, SamplingMode.NearestNeighbor);

        public static readonly DependencyProperty BackgroundProperty = RegisterPixelShaderSamplerProperty("Background",
                                                                                                          typeof (
                                                                                                              TextBoxSelectionEffect
                                                                                                              ), 3, SamplingMode.NearestNeighbor);

        /// <summary>
        /// Lazy defers loading until the first instance is built and then reuses the same
        /// PixelShader. The value can be null when LoadPixelShader failed.
        /// </summary>
        private static readonly Lazy<PixelShader> Shader = new Lazy<PixelShader>(LoadPixelShader);

        public TextBoxSelectionEffect()
        {
            // A NotSupportedException from any step below is swallowed, so construction still
            // succeeds with whatever state was reached.
            try
            {
                // When loading failed, PixelShader is simply left unset rather than assigned null.
                if (Shader.Value != null)
                {
                    PixelShader = Shader.Value;
                }
                // UpdateShaderValue copies the current property value into its register. Without
                // these calls, registers would only be filled once each property changes.
                UpdateShaderValue(InputProperty);

                UpdateShaderValue(ForegroundProperty);
                UpdateShaderValue(SelectionBrushProperty);
                UpdateShaderValue(BackgroundProperty);
            }
            catch (NotSupportedException)
            {

            }
        }

        public Brush Foreground
        {
            get
            {
                return ((Brush) GetValue(ForegroundProperty));
            }
            set
            {
                SetValue(ForegroundProperty, value);
            }
        }

        public Brush SelectionBrush
        {
            get
            {
                return (Brush) GetValue(SelectionBrushProperty);
            }
            set
            {
                SetValue(SelectionBrushProperty, value);
            }
        }

        public Brush Background
        {
            get
            {
                return (Brush) GetValue(BackgroundProperty);
            }
            set
            {
                SetValue(BackgroundProperty, value);
            }
        }

        private static PixelShader LoadPixelShader()
        {
            try
            {
                // The pack URI is built from the executing assembly's name so the .ps resource
                // resolves inside this assembly even when another application hosts the control,
                // e.g. "/Name;component/Effects/TextBoxSelectionEffect.ps".
                var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                var path = string.Format("/{0};component/Effects/TextBoxSelectionEffect.ps", assemblyName);
                return new PixelShader {UriSource = new Uri(path, UriKind.Relative)};
            }
            catch (NotSupportedException)
            {
                // Null tells the constructor not to assign a shader.
                return null;
            }
        }
    }
}
