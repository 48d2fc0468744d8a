namespace ElveDex.Imaging.UI.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Enums {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Enums() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.UI.Resources.Enums", typeof(Enums).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную BLUE.
        /// </summary>
        internal static string ChannelsEnumBlueDescription {
            get {
                return ResourceManager.GetString("ChannelsEnumBlueDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную GRAYSCALE.
        /// </summary>
        internal static string ChannelsEnumGrayscaleDescription {
            get {
                return ResourceManager.GetString("ChannelsEnumGrayscaleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную GREEN.
        /// </summary>
        internal static string ChannelsEnumGreenDescription {
            get {
                return ResourceManager.GetString("ChannelsEnumGreenDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную RED.
        /// </summary>
        internal static string ChannelsEnumRedDescription {
            get {
                return ResourceManager.GetString("ChannelsEnumRedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную RGB.
        /// </summary>
        internal static string ChannelsEnumRGBDescription {
            get {
                return ResourceManager.GetString("ChannelsEnumRGBDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную cm.
        /// </summary>
        internal static string LengthUnitCentimeterDescription {
            get {
                return ResourceManager.GetString("LengthUnitCentimeterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную cm.
        /// </summary>
        internal static string LengthUnitCentimeterShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitCentimeterShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную inch.
        /// </summary>
        internal static string LengthUnitInchDescription {
            get {
                return ResourceManager.GetString("LengthUnitInchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную inch.
        /// </summary>
        internal static string LengthUnitInchShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitInchShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную um.
        /// </summary>
        internal static string LengthUnitMicrometerDescription {
            get {
                return ResourceManager.GetString("LengthUnitMicrometerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную um.
        /// </summary>
        internal static string LengthUnitMicrometerShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitMicrometerShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную mil.
        /// </summary>
        internal static string LengthUnitMilDescription {
            get {
                return ResourceManager.GetString("LengthUnitMilDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную mm.
        /// </summary>
        internal static string LengthUnitMillimeterDescription {
            get {
                return ResourceManager.GetString("LengthUnitMillimeterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную mm.
        /// </summary>
        internal static string LengthUnitMillimeterShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitMillimeterShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную mil.
        /// </summary>
        internal static string LengthUnitMilShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitMilShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную pixel.
        /// </summary>
        internal static string LengthUnitPixelDescription {
            get {
                return ResourceManager.GetString("LengthUnitPixelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную px.
        /// </summary>
        internal static string LengthUnitPixelShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitPixelShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную uinc.
        /// </summary>
        internal static string LengthUnitUincDescription {
            get {
                return ResourceManager.GetString("LengthUnitUincDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную uinc.
        /// </summary>
        internal static string LengthUnitUincShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitUincShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Business Card.
        /// </summary>
        internal static string PageMediaSizeNameBusinessCardDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameBusinessCardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Credit Card.
        /// </summary>
        internal static string PageMediaSizeNameCreditCardDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameCreditCardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A0.
        /// </summary>
        internal static string PageMediaSizeNameISOA0Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA0Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A10.
        /// </summary>
        internal static string PageMediaSizeNameISOA10Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA10Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A1.
        /// </summary>
        internal static string PageMediaSizeNameISOA1Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A2.
        /// </summary>
        internal static string PageMediaSizeNameISOA2Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A3.
        /// </summary>
        internal static string PageMediaSizeNameISOA3Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA3Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A3 Extra.
        /// </summary>
        internal static string PageMediaSizeNameISOA3ExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA3ExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A3 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameISOA3RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA3RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A4.
        /// </summary>
        internal static string PageMediaSizeNameISOA4Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA4Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A4 Extra.
        /// </summary>
        internal static string PageMediaSizeNameISOA4ExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA4ExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A4 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameISOA4RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA4RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A5.
        /// </summary>
        internal static string PageMediaSizeNameISOA5Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA5Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A5 Extra.
        /// </summary>
        internal static string PageMediaSizeNameISOA5ExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA5ExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A5 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameISOA5RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA5RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A6.
        /// </summary>
        internal static string PageMediaSizeNameISOA6Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA6Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A6 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameISOA6RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA6RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A7.
        /// </summary>
        internal static string PageMediaSizeNameISOA7Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA7Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A8.
        /// </summary>
        internal static string PageMediaSizeNameISOA8Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA8Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO A9.
        /// </summary>
        internal static string PageMediaSizeNameISOA9Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOA9Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B0.
        /// </summary>
        internal static string PageMediaSizeNameISOB0Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB0Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B10.
        /// </summary>
        internal static string PageMediaSizeNameISOB10Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB10Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B1.
        /// </summary>
        internal static string PageMediaSizeNameISOB1Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B2.
        /// </summary>
        internal static string PageMediaSizeNameISOB2Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B3.
        /// </summary>
        internal static string PageMediaSizeNameISOB3Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB3Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B4.
        /// </summary>
        internal static string PageMediaSizeNameISOB4Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB4Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B4 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOB4EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB4EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B5 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOB5EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB5EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B5 Extra.
        /// </summary>
        internal static string PageMediaSizeNameISOB5ExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB5ExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B7.
        /// </summary>
        internal static string PageMediaSizeNameISOB7Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB7Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B8.
        /// </summary>
        internal static string PageMediaSizeNameISOB8Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB8Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO B9.
        /// </summary>
        internal static string PageMediaSizeNameISOB9Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOB9Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C0.
        /// </summary>
        internal static string PageMediaSizeNameISOC0Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC0Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C10.
        /// </summary>
        internal static string PageMediaSizeNameISOC10Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC10Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C1.
        /// </summary>
        internal static string PageMediaSizeNameISOC1Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C2.
        /// </summary>
        internal static string PageMediaSizeNameISOC2Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C3.
        /// </summary>
        internal static string PageMediaSizeNameISOC3Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC3Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C3 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOC3EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC3EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C4.
        /// </summary>
        internal static string PageMediaSizeNameISOC4Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC4Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C4 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOC4EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC4EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C5.
        /// </summary>
        internal static string PageMediaSizeNameISOC5Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC5Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C5 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOC5EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC5EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C6 C5 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOC6C5EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC6C5EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C6.
        /// </summary>
        internal static string PageMediaSizeNameISOC6Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC6Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C6 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISOC6EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC6EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C7.
        /// </summary>
        internal static string PageMediaSizeNameISOC7Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC7Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C8.
        /// </summary>
        internal static string PageMediaSizeNameISOC8Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC8Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO C9.
        /// </summary>
        internal static string PageMediaSizeNameISOC9Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOC9Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO DL Envelope.
        /// </summary>
        internal static string PageMediaSizeNameISODLEnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISODLEnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO DL Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameISODLEnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISODLEnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную ISO RA3.
        /// </summary>
        internal static string PageMediaSizeNameISOSRA3Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameISOSRA3Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese 2L Photo.
        /// </summary>
        internal static string PageMediaSizeNameJapan2LPhotoDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapan2LPhotoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japan Chou 3 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanChou3EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanChou3EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japan Chou 3 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanChou3EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanChou3EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japan Chou 4 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanChou4EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanChou4EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japan Chou 4 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanChou4EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanChou4EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Double Hagaki Postcard.
        /// </summary>
        internal static string PageMediaSizeNameJapanDoubleHagakiPostcardDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanDoubleHagakiPostcardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Double Hagaki Postcard Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanDoubleHagakiPostcardRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanDoubleHagakiPostcardRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Hagaki Postcard.
        /// </summary>
        internal static string PageMediaSizeNameJapanHagakiPostcardDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanHagakiPostcardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Hagaki Postcard Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanHagakiPostcardRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanHagakiPostcardRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Kaku 2 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanKaku2EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanKaku2EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Kaku 2 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanKaku2EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanKaku2EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Kaku 3 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanKaku3EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanKaku3EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese Kaku 3 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanKaku3EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanKaku3EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese L Photo.
        /// </summary>
        internal static string PageMediaSizeNameJapanLPhotoDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanLPhotoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanase Quadruple Hagaki Postcard.
        /// </summary>
        internal static string PageMediaSizeNameJapanQuadrupleHagakiPostcardDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanQuadrupleHagakiPostcardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 1 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou1EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou1EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 2 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou2EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou2EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 3 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou3EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou3EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 4 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou4EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou4EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 4 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou4EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou4EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 6 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou6EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou6EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Japanese You 6 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJapanYou6EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJapanYou6EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B0.
        /// </summary>
        internal static string PageMediaSizeNameJISB0Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB0Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B10.
        /// </summary>
        internal static string PageMediaSizeNameJISB10Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB10Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B1.
        /// </summary>
        internal static string PageMediaSizeNameJISB1Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B2.
        /// </summary>
        internal static string PageMediaSizeNameJISB2Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B3.
        /// </summary>
        internal static string PageMediaSizeNameJISB3Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB3Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B4.
        /// </summary>
        internal static string PageMediaSizeNameJISB4Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB4Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B4 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJISB4RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB4RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B5.
        /// </summary>
        internal static string PageMediaSizeNameJISB5Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB5Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B5 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJISB5RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB5RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B6.
        /// </summary>
        internal static string PageMediaSizeNameJISB6Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB6Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Получает локализованную строку, аналогичную JIS B6 Rotated.
        /// </summary>
        internal static string PageMediaSizeNameJISB6RotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB6RotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B7.
        /// </summary>
        internal static string PageMediaSizeNameJISB7Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB7Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B8.
        /// </summary>
        internal static string PageMediaSizeNameJISB8Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB8Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную JIS B9.
        /// </summary>
        internal static string PageMediaSizeNameJISB9Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameJISB9Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 10 x 11.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica10x11Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica10x11Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 10 x 12.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica10x12Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica10x12Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 10 x 14.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica10x14Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica10x14Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 11 x 17.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica11x17Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica11x17Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 14 x 17.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica14x17Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica14x17Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 4 x 6.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica4x6Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica4x6Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 4 x 8.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica4x8Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica4x8Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 5 x 7.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica5x7Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica5x7Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 8 x 10.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica8x10Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica8x10Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America 9 x 11.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmerica9x11Description {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmerica9x11Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Architecture A Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaArchitectureASheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaArchitectureASheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Architecture B Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaArchitectureBSheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaArchitectureBSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Architecture C Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaArchitectureCSheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaArchitectureCSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Architecture D Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaArchitectureDSheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaArchitectureDSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Architecture E Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaArchitectureESheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaArchitectureESheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America C Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaCSheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaCSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America D Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaDSheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaDSheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America E Sheet.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaESheetDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaESheetDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Executive.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaExecutiveDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaExecutiveDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America German Legal Fanfold.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaGermanLegalFanfoldDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaGermanLegalFanfoldDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America German Standard Fanfold.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaGermanStandardFanfoldDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaGermanStandardFanfoldDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Legal.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaLegalDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaLegalDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Legal Extra.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaLegalExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaLegalExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Letter.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaLetterDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaLetterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Letter Extra.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaLetterExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaLetterExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Letter Plus.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaLetterPlusDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaLetterPlusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Letter Rotated.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaLetterRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaLetterRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Monarch Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaMonarchEnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaMonarchEnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Note.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNoteDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNoteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Number 10 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNumber10EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNumber10EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Number 10 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNumber10EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNumber10EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Number 11 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNumber11EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNumber11EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Number 12 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNumber12EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNumber12EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Number 14 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNumber14EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNumber14EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Number 9 Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaNumber9EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaNumber9EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Personal Envelope.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaPersonalEnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaPersonalEnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Quarto.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaQuartoDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaQuartoDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Statement.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaStatementDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaStatementDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Super A.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaSuperADescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaSuperADescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Super B.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaSuperBDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaSuperBDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Tabloid.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaTabloidDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaTabloidDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную North America Tabloid Extra.
        /// </summary>
        internal static string PageMediaSizeNameNorthAmericaTabloidExtraDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameNorthAmericaTabloidExtraDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Other Metric A3 Plus.
        /// </summary>
        internal static string PageMediaSizeNameOtherMetricA3PlusDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameOtherMetricA3PlusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Other Metric A4 Plus.
        /// </summary>
        internal static string PageMediaSizeNameOtherMetricA4PlusDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameOtherMetricA4PlusDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Other Metric Folio.
        /// </summary>
        internal static string PageMediaSizeNameOtherMetricFolioDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameOtherMetricFolioDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Other Metric Invite Envelope.
        /// </summary>
        internal static string PageMediaSizeNameOtherMetricInviteEnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameOtherMetricInviteEnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Other Metric Italian Envelope.
        /// </summary>
        internal static string PageMediaSizeNameOtherMetricItalianEnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameOtherMetricItalianEnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #10 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC10EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC10EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #10 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC10EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC10EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese 16K.
        /// </summary>
        internal static string PageMediaSizeNamePRC16KDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC16KDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese 16K Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC16KRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC16KRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #1 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC1EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC1EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #1 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC1EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC1EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #2 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC2EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC2EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #2 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC2EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC2EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese 32K Big.
        /// </summary>
        internal static string PageMediaSizeNamePRC32KBigDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC32KBigDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese 32K.
        /// </summary>
        internal static string PageMediaSizeNamePRC32KDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC32KDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese 32K Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC32KRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC32KRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #3 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC3EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC3EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #3 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC3EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC3EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #4 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC4EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC4EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #4 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC4EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC4EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #5 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC5EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC5EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #5 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC5EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC5EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #6 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC6EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC6EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #6 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC6EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC6EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #7 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC7EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC7EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #7 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC7EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC7EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #8 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC8EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC8EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #8 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC8EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC8EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #9 Envelope.
        /// </summary>
        internal static string PageMediaSizeNamePRC9EnvelopeDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC9EnvelopeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Chinese #9 Envelope Rotated.
        /// </summary>
        internal static string PageMediaSizeNamePRC9EnvelopeRotatedDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNamePRC9EnvelopeRotatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 04.
        /// </summary>
        internal static string PageMediaSizeNameRoll04InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll04InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 06.
        /// </summary>
        internal static string PageMediaSizeNameRoll06InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll06InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 08.
        /// </summary>
        internal static string PageMediaSizeNameRoll08InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll08InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 12.
        /// </summary>
        internal static string PageMediaSizeNameRoll12InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll12InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 15.
        /// </summary>
        internal static string PageMediaSizeNameRoll15InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll15InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 18.
        /// </summary>
        internal static string PageMediaSizeNameRoll18InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll18InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 22.
        /// </summary>
        internal static string PageMediaSizeNameRoll22InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll22InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 24.
        /// </summary>
        internal static string PageMediaSizeNameRoll24InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll24InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 30.
        /// </summary>
        internal static string PageMediaSizeNameRoll30InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll30InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 36.
        /// </summary>
        internal static string PageMediaSizeNameRoll36InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll36InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Roll 54.
        /// </summary>
        internal static string PageMediaSizeNameRoll54InchDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameRoll54InchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Unknown.
        /// </summary>
        internal static string PageMediaSizeNameUnknownDescription {
            get {
                return ResourceManager.GetString("PageMediaSizeNameUnknownDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Landscape.
        /// </summary>
        internal static string PageOrientationLandscapeDescription {
            get {
                return ResourceManager.GetString("PageOrientationLandscapeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Portrait.
        /// </summary>
        internal static string PageOrientationPortraitDescription {
            get {
                return ResourceManager.GetString("PageOrientationPortraitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Reverse landscape.
        /// </summary>
        internal static string PageOrientationReverseLandscapeDescription {
            get {
                return ResourceManager.GetString("PageOrientationReverseLandscapeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Reverse portrait.
        /// </summary>
        internal static string PageOrientationReversePortraitDescription {
            get {
                return ResourceManager.GetString("PageOrientationReversePortraitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную Unknown.
        /// </summary>
        internal static string PageOrientationUnknownDescription {
            get {
                return ResourceManager.GetString("PageOrientationUnknownDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную FitOnPage.
        /// </summary>
        internal static string ScalingFitOnPageDescription {
            get {
                return ResourceManager.GetString("ScalingFitOnPageDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную NoScaling.
        /// </summary>
        internal static string ScalingNoScalingDescription {
            get {
                return ResourceManager.GetString("ScalingNoScalingDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную CENTIMETERS.
        /// </summary>
        internal static string UnitsCentimetersDescription {
            get {
                return ResourceManager.GetString("UnitsCentimetersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную INCHES.
        /// </summary>
        internal static string UnitsInchesDescription {
            get {
                return ResourceManager.GetString("UnitsInchesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную MICROINCHES.
        /// </summary>
        internal static string UnitsMicroinchesDescription {
            get {
                return ResourceManager.GetString("UnitsMicroinchesDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную MICROMETERS.
        /// </summary>
        internal static string UnitsMicrometersDescription {
            get {
                return ResourceManager.GetString("UnitsMicrometersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную MILLIMETERS.
        /// </summary>
        internal static string UnitsMillimetersDescription {
            get {
                return ResourceManager.GetString("UnitsMillimetersDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную MILS.
        /// </summary>
        internal static string UnitsMilsDescription {
            get {
                return ResourceManager.GetString("UnitsMilsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную PERCENTS.
        /// </summary>
        internal static string UnitsPercentsDescription {
            get {
                return ResourceManager.GetString("UnitsPercentsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Получает локализованную строку, аналогичную PIXELS.
        /// </summary>
        internal static string UnitsPixelsDescription {
            get {
                return ResourceManager.GetString("UnitsPixelsDescription", resourceCulture);
            }
        }
    }
}
