/*
 * Draws a text item of an image editor from a TextModel and lets the user edit, move and resize
 * it. Outside edit mode, OnRender draws the model text as FormattedText wrapped to the box between
 * Point1 and Point2 and scaled by ScaleX/ScaleY. In edit mode, AddOrRemoveAdorner puts one reused
 * TextBox and a transparent overlay border into the adorner service. Double-click enters edit
 * mode; Ctrl+Return, Escape, losing focus or clicking the overlay leave it. Replacing non-empty
 * text goes through the undo manager, and the nested EditorTool turns a click or drag into a new
 * TextModel that starts in edit mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Media;
using Catel.Data;
using ElveDex.Common.Converters;
using ElveDex.Common.Messages;
using ElveDex.Imaging.Models;
using System.Windows.Input;
using System.Windows.Controls;
using ElveDex.Common.Functional;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Undo;
using ElveDex.Imaging.Tools;
using ElveDex.Common.Commands;
using Rectangle=System.Windows.Shapes.Rectangle;

namespace ElveDex.Imaging.Controls
{
    using System.Collections.ObjectModel;
    using System.Reactive.Disposables;
    using System.Windows.Data;

    using ElveDex.Common.Controls;

    public class TextControl : GraphicPrimitiveControlBase<TextModel>, IDoubleClickAction, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Single static instance of the nested EditorTool, which creates new text models from
        /// pointer input.
        /// </summary>
        public static readonly IImageEditorTool Tool = new EditorTool();

        /// <summary>
        /// Created once in the constructor and reused for every edit session; AddOrRemoveAdorner
        /// adds it to and removes it from the adorner service rather than building a new one.
        /// </summary>
        private readonly TextBox textBox;

        private const TextFormattingMode TextBoxTextFormattingMode = TextFormattingMode.Display;

        /// <summary>
        /// Resource key that LanguageService resolves into the description of the undo entry
        /// recorded by the Text setter.
        /// </summary>
        private static readonly string UndoRedoTextChange = "UndoRedoTextChange";

        /// <summary>
        /// The change callback forwards to the instance method OnIsInEditModeChanged, which shows
        /// or hides the editing adorners.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register(
                "IsInEditMode",
                typeof(bool),
                typeof(TextControl),
                new PropertyMetadata(false, OnIsInEditModeChanged));

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }
        /// <summary>
        /// Bound as the text box LayoutTransform, so OnRender can rescale the box for a new zoom by
        /// changing ScaleX/ScaleY on this same instance without rebinding.
        /// </summary>
        public static readonly DependencyProperty TextBoxScaleTransformProperty =
            DependencyProperty.Register(
                "TextBoxScaleTransform",
                typeof(ScaleTransform),
                typeof(TextControl));

        public ScaleTransform TextBoxScaleTransform
        {
            get { return (ScaleTransform)GetValue(TextBoxScaleTransformProperty); }
            set { SetValue(TextBoxScaleTransformProperty, value); }
        }
        public TextControl()
        {
            // Wrapping is on and scroll bars are off, so the box grows downward instead of
            // scrolling. AcceptsReturn lets a plain Return insert a line break, which is why
            // finishing uses Ctrl+Return instead.
            this.textBox = new TextBox
            {
                Margin = new Thickness(0),
                Padding = new Thickness(-3, -1, -3, 0),
                TextWrapping = TextWrapping.Wrap,
                AcceptsReturn = true,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                VerticalScrollBarVisibility = ScrollBarVisibility.Disabled
            };
            // Display formatting matches the TextFormattingMode.Display passed to FormattedText in
            // GetFormatedText, so the editing box and the rendered text lay out glyphs in the same
            // mode.
            this.textBox.SetValue(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display);
            this.textBox.SetValue(TextOptions.TextRenderingModeProperty, TextRenderingMode.ClearType);

            this.textBox.SetValue(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight);
            this.textBox.SetValue(UIElement.SnapsToDevicePixelsProperty, true);
            this.textBox.SetValue(FrameworkElement.UseLayoutRoundingProperty, true);
            // Binds to this control's Text property rather than to the model, so typed text
            // reaches the model through the Text setter and its undo handling. TextBox.Text pushes
            // its value back by default when the box loses focus.
            this.textBox.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this });
            // Font size and family follow the model, so the box matches the text drawn outside
            // edit mode.
            this.textBox.SetBinding(Control.FontSizeProperty, new Binding("Model.FontSize") { Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            this.textBox.SetBinding(Control.FontFamilyProperty, new Binding("Model.FontFamily") { Source = this });

            // Starts at the current scale; OnRender copies newer ScaleX/ScaleY into this transform
            // while editing.
            this.TextBoxScaleTransform = new ScaleTransform(ScaleX, ScaleY);
            this.textBox.SetBinding(FrameworkElement.LayoutTransformProperty, new Binding("TextBoxScaleTransform") { Source = this });

            // Leaving the box fixes its stored size and ends editing.
            this.textBox.LostFocus += (s, e) => this.TextBoxLostFocus();

            // Ctrl+Return ends editing only when Control is the sole modifier, so
            // Ctrl+Shift+Return does not match. Escape notifies listeners that every model
            // property changed and then ends editing.
            this.textBox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    this.Model.IsInEditMode = false;
                }
                if (e.Key == Key.Escape)
                {
                    this.Model.RaiseAllPropertiesChanged();
                    this.Model.IsInEditMode = false;
                }
            };
            // Double-click only switches the model into edit mode; the adorners follow through the
            // edit-mode change.
            this.ActionByDoubleClick = () =>
            {
                Model.IsInEditMode = true;
            };
        }

        /// <summary>
        /// Copies the current box extent into WidthText/HeightText so rendered text wraps to it.
        /// Example: Point1 (10,10) and Point2 (110,40) give WidthText 100 and HeightText 30.
        /// </summary>
        private void TextBoxLostFocus()
        {
            if (this.textBox != null)
            {
                this.Model.WidthText = Math.Abs(this.Model.Point2.X - this.Model.Point1.X);
                this.Model.HeightText = Math.Abs(this.Model.Point2.Y - this.Model.Point1.Y);
                this.Model.IsInEditMode = false;
            }
        }
        /// <summary>
        /// The getter returns null while no model is set.
        /// </summary>
        public string Text
        {
            get { return this.Model != null ? this.Model.Text : null; }
            // When the model already holds non-empty text and the new value differs, the change is
            // run through the undo manager. The first delegate swaps in the context value and
            // returns the previous text; the second writes its context back. A first entry into
            // empty text, or an unchanged value, is assigned directly with no undo step.
            set
            {
                if (!string.IsNullOrEmpty(this.Model.Text) && !this.Model.Text.Equals(value))
                {
                    ImageEditorServices.UndoManager.ExecuteAsync(
                        this.LanguageService.GetAssemblyResourcesString(UndoRedoTextChange),
                        ctx =>
                        {
                            var oldText = this.Model.Text;
                            this.Model.Text = (string)ctx;
                            return oldText;
                        },
                        ctx => { this.Model.Text = (string)ctx; },
                        value);
                }
                else
                {
                    this.Model.Text = value;
                }                
            }
        }
        protected override void OnModelChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnModelChanged(e);

        }
        /// <summary>
        /// Run by the double-click handling through IDoubleClickAction; the constructor sets it to
        /// enter edit mode.
        /// </summary>
        public Action ActionByDoubleClick { get; set; }

        /// <summary>
        /// Until ImageEditorServices is set there is no adorner service, so an edit-mode change
        /// does nothing here.
        /// </summary>
        protected virtual void OnIsInEditModeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (this.ImageEditorServices != null)
            {
                this.AddOrRemoveAdorner();
            }
        }
        /// <summary>
        /// Shows or hides the editing adorners according to the model's IsInEditMode.
        /// </summary>
        protected override void AddOrRemoveAdorner()
        {
            if (Model.IsInEditMode)
            {
                // A click without a drag leaves both points equal; Point2 is pushed out by the
                // minimum size (50, 20) so the box has room to type.
                if (Model.Point1 == Model.Point2)
                {
                    Model.Point2 = Model.Point2 + new Vector(TextBoxMinWidth, TextBoxMinHeght);
                }
                // The box width is also its MaxWidth, so text wraps instead of widening the box.
                // Example: Point1 (10,10) and Point2 (40,15) give x 30 and y 5, so the box becomes
                // 50 wide and 20 high.
                var x = Math.Abs(Model.Point2.X - Model.Point1.X);
                var y = Math.Abs(Model.Point2.Y - Model.Point1.Y);
                this.textBox.Width = this.textBox.MaxWidth = x > TextBoxMinWidth ? x : TextBoxMinWidth;
                this.textBox.Height = y > TextBoxMinHeght ? y : TextBoxMinHeght;
                // Overlay already present means edit mode is showing, so a repeat call only
                // resizes and skips adding the adorners and the base call.
                if (this.overlayBorder != null)
                {
                    return;
                }
                this.overlayBorder = this.CreateOverlayAdorner();
                // The overlay goes in first at the origin; the text box is placed at Point1
                // converted to screen coordinates by the current scale.
                ImageEditorServices.AdornerServiceInstance.AddAdorner(this.overlayBorder, 0, 0);
                ImageEditorServices.AdornerServiceInstance.AddAdorner(this.textBox, Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                // Makes the Text binding reread the current model text before the box takes focus.
                this.OnPropertyChanged("Text");
                this.textBox.Focus();
            }
            else
            {
                // Clearing overlayBorder afterward lets the next entry into edit mode create a
                // fresh overlay.
                this.ImageEditorServices.AdornerServiceInstance.RemoveAdorner(this.overlayBorder);
                this.ImageEditorServices.AdornerServiceInstance.RemoveAdorner(this.textBox);
                this.overlayBorder = null;
            }
            
            base.AddOrRemoveAdorner();
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Drawn text and the edit box are never shown together: text is drawn only outside
            // edit mode.
            if (this.Model != null && !this.IsInEditMode)
            {
                var point = new Point(Model.Point1.X, Model.Point1.Y);

                var text = this.GetFormatedText();

                // Points stay in model units; the pushed scale maps them to the current zoom.
                drawingContext.PushTransform(new ScaleTransform(this.ScaleX, this.ScaleY));

                drawingContext.DrawText(text, point);
                    

                // The dashed selection box is drawn only when the item is selected and selection
                // rendering is on.
                if (this.IsSelected && this.RenderSelection)
                {
                    var guidelines = new GuidelineSet();

                    var p1 = new Point(point.X - 0, point.Y - 0);
                    var p2 = new Point(Model.Point2.X, Model.Point2.Y);

                    // Offsetting the guidelines by half the pen thickness aligns the dashed edges
                    // to pixel boundaries instead of blurring them across two pixels.
                    var offset = this.AppropriateThickness / 2.0;

                    guidelines.GuidelinesY.Add(p1.Y + offset);
                    guidelines.GuidelinesX.Add(p1.X + offset);

                    guidelines.GuidelinesY.Add(p2.Y + offset);
                    guidelines.GuidelinesX.Add(p2.X + offset);

                    drawingContext.PushGuidelineSet(guidelines);

                    var pen = new Pen(new SolidColorBrush(SelectedFigureColor), this.AppropriateThickness) { DashStyle = DashStyles.Dash };

                    
                    // Rect normalises the two corners, so the outline is correct even when Point2
                    // lies left of or above Point1.
                    var rect = new Rect(p1, p2);
                    
                    drawingContext.DrawRectangle(null, pen, rect);
                    drawingContext.Pop();                    
                }                
            }
            else
            {
                // While editing, only the text box is kept in step with the zoom: its transform
                // and canvas position are refreshed from the current scale.
                if (this.textBox != null)
                {
                    this.TextBoxScaleTransform.ScaleX = ScaleX;
                    this.TextBoxScaleTransform.ScaleY = ScaleY;

                    Canvas.SetLeft(textBox, Model.Point1.X * ScaleX);
                    Canvas.SetTop(textBox, Model.Point1.Y * ScaleY);
                }
            }
        }

        /// <summary>
        /// Builds the text as drawn, wrapped to the stored text box size.
        /// </summary>
        private FormattedText GetFormatedText()
        {
            // When text exists but WidthText or HeightText is still near zero (below 0.1), each is
            // filled in from the distance between the two points before use.
            if (!string.IsNullOrWhiteSpace(this.Model.Text))
            {
                if (Math.Abs(this.Model.WidthText) < 0.1)
                {
                    this.Model.WidthText = Math.Abs(this.Model.Point2.X - this.Model.Point1.X);
                }
                if (Math.Abs(this.Model.HeightText) < 0.1)
                {
                    this.Model.HeightText = Math.Abs(this.Model.Point2.Y - this.Model.Point1.Y);
                }
            }

            // Style and stretch are always Normal; weight, family, size and colour come from the
            // model.
            return new FormattedText(
                Model.Text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(
                    Model.FontFamily,
                    System.Windows.FontStyles.Normal,
                    Model.FontWeight,
                    FontStretches.Normal),
                Model.FontSize,
                new SolidColorBrush(Model.Color),
                null,
                TextFormattingMode.Display)
                {
                    MaxTextWidth = Model.WidthText > 0 ? Model.WidthText : TextBoxMinWidth,
                    MaxTextHeight = Model.HeightText > 0 ? Model.HeightText : TextBoxMinHeght,
                    Trimming = TextTrimming.None
                };
        }

        /// <summary>
        /// Two move adorners anchored on Point1 and eight resize handles. The first move adorner
        /// hit-tests the glyph outlines, the second the whole box; both hand drags to
        /// AdornerActionMove.
        /// </summary>
        protected override ReadOnlyCollection<IAdorner> GetAdorners()
        {
            var moveAdorner = new MoveAdorner<TextControl>(ImageEditorServices, this, e => e.Model.Point1, false)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry = (p, d) =>
                {
                    var formattedText = this.GetFormatedText();
                    var point = new Point(Model.Point1.X, Model.Point1.Y);
                    // The glyph outline is built in model units at Point1 and then scaled to
                    // screen units by its Transform.
                    var geometry = formattedText.BuildGeometry(point);

                    // A frozen geometry cannot take a Transform, so a frozen result is cloned
                    // first; the scaled copy is then frozen.
                    var scaledGeometry = geometry.IsFrozen ? geometry.Clone() : geometry;
                    scaledGeometry.Transform = new ScaleTransform(this.ScaleX, this.ScaleY);
                    scaledGeometry.Freeze();
                    return new Tuple<Geometry, GuidelineSet>(scaledGeometry, new GuidelineSet());
                },
                ActionMove = AdornerActionMove
            };

            var moveAdorner1 = new MoveAdorner<TextControl>(ImageEditorServices, this, e => e.Model.Point1, false)
            {
                Cursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur"),
                GetGeometry = (p, d) =>
                    {
                        // Scales the points by hand, since the rectangle is returned without a
                        // Transform.
                        var p1 = new Point(Model.Point1.X * ScaleX, Model.Point1.Y * ScaleY);
                        var p2 = new Point(Model.Point2.X * ScaleX, Model.Point2.Y * ScaleY);

                        var geometry = new RectangleGeometry(new Rect(p1, p2));

                        return new Tuple<Geometry, GuidelineSet>(geometry, new GuidelineSet());
                    },
                ActionMove = AdornerActionMove
            };

            var leftScaleAdorner = CreateLeftAdorner();

            var topScaleAdorner = CreateTopAdorner();

            var rightScaleAdorner = CreateRightAdorner();

            var bottomScaleAdorner = CreateBottomAdorner();

            var leftTopScaleAdorner = CreateLeftTopAdorner();

            var topRightScaleAdorner = CreateTopRightAdorner();

            var rightBottomScaleAdorner = CreateBottomRightAdorner();

            var leftBottomScaleAdorner = this.CreateLeftBottomAdorner();
            
            return new List<IAdorner>
                {
                    moveAdorner, moveAdorner1,
                    leftScaleAdorner, topScaleAdorner, rightScaleAdorner, bottomScaleAdorner, leftTopScaleAdorner, topRightScaleAdorner, rightBottomScaleAdorner, leftBottomScaleAdorner
                }.AsReadOnly();
        }

        /// <summary>
        /// Bottom-left handle: moves the left edge and the bottom edge.
        /// </summary>
        private Adorner<TextControl> CreateLeftBottomAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => new Point(e.Model.Point1.X, e.Model.Point2.Y), false)
                       {
                           Cursor = Cursors.SizeNESW,
                           ActionMove = (e, ids, p) =>
                               {
                                   // Width is kept at least FontSize and height at least 20, each
                                   // measured from the fixed opposite edge; the same rule holds
                                   // for every resize handle.
                                   if (Model.Point2.X - p.X < Model.FontSize)
                                   {
                                       p.X = Model.Point2.X - Model.FontSize;
                                   }
                                   if (p.Y - Model.Point1.Y < TextBoxMinHeght)
                                   {
                                       p.Y = Model.Point1.Y + TextBoxMinHeght;
                                   }
                                   e.Model.Point1 = new Point(p.X, e.Model.Point1.Y);
                                   e.Model.Point2 = new Point(e.Model.Point2.X, p.Y);
                                   // WidthText and HeightText are set to the new box size so the
                                   // text rewraps at once.
                                   this.Model.WidthText = Model.Point2.X - p.X;
                                   this.Model.HeightText = p.Y - Model.Point1.Y;

                                   e.MoveAdorners();
                               }
                       };
        }

        /// <summary>
        /// Bottom-right handle drags Point2. Example: with Point1 (10,10) and FontSize 12, dragging
        /// to (15,22) clamps to (22,30), giving WidthText 12 and HeightText 20.
        /// </summary>
        private Adorner<TextControl> CreateBottomRightAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => e.Model.Point2, false)
                       {
                           Cursor = Cursors.SizeNWSE,
                           ActionMove = (e, ids, p) =>
                               {
                                   if (p.X - Model.Point1.X < Model.FontSize)
                                   {
                                       p.X = Model.Point1.X + Model.FontSize;
                                   }
                                   if (p.Y - Model.Point1.Y < TextBoxMinHeght)
                                   {
                                       p.Y = Model.Point1.Y + TextBoxMinHeght;
                                   }
                                   // After updating the model, MoveAdorners repositions all
                                   // handles to the new box.
                                   e.Model.Point2 = p;
                                   this.Model.WidthText = p.X - Model.Point1.X;
                                   this.Model.HeightText = p.Y - Model.Point1.Y;

                                   e.MoveAdorners();
                               }
                       };
        }

        /// <summary>
        /// Top-right handle: moves the top edge through Point1.Y and the right edge through
        /// Point2.X.
        /// </summary>
        private Adorner<TextControl> CreateTopRightAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => new Point(e.Model.Point2.X, e.Model.Point1.Y), false)
            {
                Cursor = Cursors.SizeNESW,
                ActionMove = (e, ids, p) =>
                {
                    if (Model.Point2.Y - p.Y < TextBoxMinHeght)
                    {
                        p.Y = Model.Point2.Y - TextBoxMinHeght;
                    }
                    if (p.X - Model.Point1.X < Model.FontSize)
                    {
                        p.X = Model.Point1.X + Model.FontSize;
                    }
                    e.Model.Point1 = new Point(e.Model.Point1.X, p.Y);
                    e.Model.Point2 = new Point(p.X, e.Model.Point2.Y);
                    this.Model.HeightText = Model.Point2.Y - p.Y;
                    this.Model.WidthText = p.X - Model.Point1.X;

                    e.MoveAdorners();
                }
            };
        }

        /// <summary>
        /// Top-left handle drags Point1; Point2 stays fixed as the opposite corner.
        /// </summary>
        private Adorner<TextControl> CreateLeftTopAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => e.Model.Point1, false)
                       {
                           Cursor = Cursors.SizeNWSE,
                           ActionMove = (e, ids, p) =>
                               {
                                   if (Model.Point2.X - p.X < Model.FontSize)
                                   {
                                       p.X = Model.Point2.X - Model.FontSize;
                                   }
                                   if (Model.Point2.Y - p.Y < TextBoxMinHeght)
                                   {
                                       p.Y = Model.Point2.Y - TextBoxMinHeght;
                                   }
                                   e.Model.Point1 = p;
                                   this.Model.WidthText = Model.Point2.X - p.X;
                                   this.Model.HeightText = Model.Point2.Y - p.Y;
                                   e.MoveAdorners();
                               }
                       };
        }

        /// <summary>
        /// Bottom-edge handle: vertical moves only, changing only the bottom edge and HeightText.
        /// </summary>
        private Adorner<TextControl> CreateBottomAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => new Point((e.Model.Point1.X + e.Model.Point2.X) / 2, e.Model.Point2.Y), false)
            {
                MoveDirections = Adorner<TextControl>.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (e, ids, p) =>
                {
                    if (p.Y - Model.Point1.Y < TextBoxMinHeght)
                    {
                        p.Y = Model.Point1.Y + TextBoxMinHeght;
                    }
                    e.Model.Point2 = new Point(e.Model.Point2.X, p.Y);
                    this.Model.HeightText = p.Y - Model.Point1.Y;

                    e.MoveAdorners();
                }
            };
        }

        /// <summary>
        /// Right-edge handle: horizontal moves only, changing only the right edge and WidthText.
        /// </summary>
        private Adorner<TextControl> CreateRightAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => new Point(e.Model.Point2.X, (e.Model.Point1.Y + e.Model.Point2.Y) / 2), false)
            {
                MoveDirections = Adorner<TextControl>.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (e, ids, p) =>
                {
                    if (p.X - Model.Point1.X < Model.FontSize)
                    {
                        p.X = Model.Point1.X + Model.FontSize;
                    }
                    e.Model.Point2 = new Point(p.X, e.Model.Point2.Y);
                    this.Model.WidthText = p.X - Model.Point1.X;
                    e.MoveAdorners();
                }
            };
        }

        /// <summary>
        /// Top-edge handle: moves Point1.Y while keeping at least 20 above the bottom edge.
        /// </summary>
        private Adorner<TextControl> CreateTopAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => new Point((e.Model.Point1.X + e.Model.Point2.X) / 2, e.Model.Point1.Y), false)
            {
                MoveDirections = Adorner<TextControl>.MoveDirection.Vertical,
                Cursor = Cursors.SizeNS,
                ActionMove = (e, ids, p) =>
                {
                    if (Model.Point2.Y - p.Y < TextBoxMinHeght)
                    {
                        p.Y = Model.Point2.Y - TextBoxMinHeght;
                    }
                    e.Model.Point1 = new Point(e.Model.Point1.X, p.Y);
                    this.Model.HeightText = Model.Point2.Y - p.Y;

                    e.MoveAdorners();

                }
            };
        }

        /// <summary>
        /// Left-edge handle: moves Point1.X while keeping at least FontSize left of the right edge.
        /// </summary>
        private Adorner<TextControl> CreateLeftAdorner()
        {
            return new Adorner<TextControl>(ImageEditorServices, this, e => new Point(e.Model.Point1.X, (e.Model.Point1.Y + e.Model.Point2.Y) / 2), false)
            {
                MoveDirections = Adorner<TextControl>.MoveDirection.Horizontal,
                Cursor = Cursors.SizeWE,
                ActionMove = (e, ids, p) =>
                {
                    if (Model.Point2.X - p.X < Model.FontSize)
                    {
                        p.X = Model.Point2.X - Model.FontSize;
                    }
                    e.Model.Point1 = new Point(p.X, e.Model.Point1.Y);
                    this.Model.WidthText = Model.Point2.X - p.X;
                    e.MoveAdorners();
                }
            };
        }
        /// <summary>
        /// Minimum text box size in model units, used both when editing and as the wrap fallback in
        /// GetFormatedText.
        /// </summary>
        private const double TextBoxMinWidth = 50;
        private const double TextBoxMinHeght = 20;

        /// <summary>
        /// Non-null exactly while the editing adorners are shown; AddOrRemoveAdorner uses it as
        /// that flag.
        /// </summary>
        private Border overlayBorder;
     

        /// <summary>
        /// The overlay catches clicks anywhere over the ancestor EnhancedScrollViewer. A
        /// Transparent background, unlike a null one, takes hit tests. Its size comes from the
        /// viewer's actual size, and its margin is computed from viewport and extent sizes.
        /// </summary>
        private Border CreateOverlayAdorner()
        {
            var border = new Border
                             {
                                 Background = Brushes.Transparent,
                                 Name = "OverlayBorder",
                                 HorizontalAlignment = HorizontalAlignment.Stretch,
                                 VerticalAlignment = VerticalAlignment.Stretch,
                             };
            border.SetBinding(HeightProperty, CreateBinding("ActualHeight"));
            border.SetBinding(WidthProperty, CreateBinding("ActualWidth"));
            // A click outside the text box first moves focus out of it, so LostFocus stores the
            // box size and the Text binding pushes the typed text, then leaves edit mode.
            border.MouseLeftButtonDown += (sender, args) =>
                {
                    if (this.textBox != null)
                    {
                        this.textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    IsInEditMode = false;
                };
            var multiBinding = new MultiBinding
                                   {
                                       Converter = new AdornerLayerOffsetCalculation()
                                   };
            multiBinding.Bindings.Add(CreateBinding("ViewportHeight"));
            multiBinding.Bindings.Add(CreateBinding("ExtentHeight"));
            multiBinding.Bindings.Add(CreateBinding("ViewportWidth"));
            multiBinding.Bindings.Add(CreateBinding("ExtentWidth"));
            border.SetBinding(MarginProperty, multiBinding);
            return border;
        }
        /// <summary>
        /// Each binding finds the nearest EnhancedScrollViewer above the element it is set on, so
        /// it resolves only once the overlay is in the visual tree.
        /// </summary>
        private Binding CreateBinding(string path)
        {
            return new Binding(path) { RelativeSource = new RelativeSource { Mode = RelativeSourceMode.FindAncestor, AncestorType = typeof(EnhancedScrollViewer) } };
        }
        

        /// <summary>
        /// Moves both points by the broadcast vector when this model's Id is among the moved ids,
        /// so a multi-selection moves together; a null message is ignored.
        /// </summary>
        protected override void MoveFigure(MoveFigureMessage obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj.Data.ModelIds.Contains(Model.Id))
            {
                Model.Point1 += obj.Data.Vector;
                Model.Point2 += obj.Data.Vector;
                this.MoveAdorners();
            }
        }
        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextControl)d).OnIsInEditModeChanged(e);
        }

        

        /// <summary>
        /// Turns a move adorner's new anchor position into an offset from Point1 and broadcasts it
        /// for all selected models. Example: Point1 (10,10) and newPoint (15,8) give vector (5,-2),
        /// applied in MoveFigure.
        /// </summary>
        private static void AdornerActionMove(TextControl e, HashSet<Guid> modelIds, Point newPoint)
        {
            var vector = new Vector(newPoint.X - e.Model.Point1.X, newPoint.Y - e.Model.Point1.Y);
            MoveFigureMessage.SendWith(new MoveFigureMessageData(modelIds, vector), null);
        }

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Needed because Text is a plain property bound with Source=this; only "Text" is raised
        /// here, when entering edit mode.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Pushes the text cursor and activates the input surface; one subscription draws a preview
        /// rectangle from the pointer points, and the other creates the TextModel from the final
        /// points. Disposing the returned object ends both subscriptions and restores the surface
        /// and cursor.
        /// </summary>
        private class EditorTool : ImageEditorToolBase
        {
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                var cursor = GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/DrawText.cur");
                context.PushCursor(cursor);
                context.IsToolInputSurfaceActive = true;

                var adornerSubscription = GetAdornerPoints(context, CreateAdorner, Complete).Subscribe(
                    data =>
                    {
                        var scaleX = context.ScaleX;
                        var scaleY = context.ScaleY;
                        var adorner = data.Adorner;
                        var points = data.Points.Reverse().ToArray();
                        // The preview spans the two points from their minimum corner, in screen
                        // units. Example: points (10,20) and (40,5) at scale 2 give position
                        // (20,10) and size 60 by 30.
                        var x = Math.Min(points[0].Point.X, points[1].Point.X) * scaleX;
                        var y = Math.Min(points[0].Point.Y, points[1].Point.Y) * scaleY;
                        adorner.Width = Math.Abs(points[0].Point.X - points[1].Point.X) * scaleX;
                        adorner.Height = Math.Abs(points[0].Point.Y - points[1].Point.Y) * scaleY;
                        context.AdornerService.AddAdorner(adorner, x, y);
                    });

                var addItemSubscription = GetFinalPoints(context, Complete).Subscribe(
                    async x =>
                    {
                        // With exactly two entries, Point2 equals Point1, giving the zero-size box
                        // that AddOrRemoveAdorner widens to the minimum size; otherwise the second
                        // entry becomes Point2.
                        var points = x.Reverse().Select(y => y.Point).ToArray();

                        var text = new TextModel
                            {
                                Color = context.StrokeColor,
                                FontFamily = context.ItemsFontFamily,
                                FontSize = context.ItemsFontSize,
                                Point1 = points[0],
                                Point2 = points.Count() - 1 == 1 ?  points[0] : points[1],
                                IsInEditMode = true,
                            };
                        await this.AddGraphicPrimitive(context, text, true);
                    });
                return Disposable.Create(
                    () =>
                    {
                        adornerSubscription.Dispose();
                        addItemSubscription.Dispose();
                        context.IsToolInputSurfaceActive = false;
                        context.PopCursor();
                    });
            }
            private Rectangle CreateAdorner(IImageEditorToolContext context)
            {
                return new Rectangle
                {
                    Stroke = new SolidColorBrush(context.StrokeColor),
                    StrokeThickness = 1,
                    StrokeDashArray = new DoubleCollection { 2 }
                };
            }

            /// <summary>
            /// When the list is non-empty and its head is a fixed point, a commit point is
            /// appended; an empty list, or one whose head is not fixed, is returned unchanged.
            /// </summary>
            private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
            {
                if (list.Count == 1 && list.Head.Type == PointType.Fixed)
                {
                    return list.Add(PointInfo.Commit());
                }
                if (list.Count >= 2 && list.Head.Type == PointType.Fixed)
                {
                    return list.Add(PointInfo.Commit());
                }
                return list;
            }
        }
    }
}
