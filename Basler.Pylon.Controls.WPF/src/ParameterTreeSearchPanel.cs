/*
 * Templated WPF control that searches the items of one parameter group. Typing in the template's
 * AutoCompleteBox raises Populating; the text is trimmed and every nested item whose display name
 * contains it, ignoring case, is collected into SearchResult. The same text is set as the group's
 * Filter and all categories are expanded. ResetSearch undoes this: it clears the text and the
 * filter, collapses the categories and moves the parameter selection to the first item. It runs on
 * ResetSearchCommand, when IsSearching turns false, and when ParameterGroup changes. Template
 * parts are looked up in OnApplyTemplate, and the IsSearching and ParameterGroup callbacks reset
 * only once the box exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
   /// <summary>
   /// The user control to handle camera parameters search.
   /// </summary>
   [DesignTimeVisible(false)]
   internal class ParameterTreeSearchPanel : Control
   {
      #region Fields
      public static readonly DependencyProperty TitleProperty;
      public static readonly DependencyProperty IsTitleVisibleProperty;
      public static readonly DependencyProperty IsSearchingProperty;
      public static readonly DependencyProperty ParameterGroupProperty;
      public static readonly DependencyProperty MinimumPrefixLengthProperty;
      public static readonly DependencyProperty MaximalNumberOfSearchRecommendationLinesProperty;
      /// <summary>
      /// Routed command bound once for the whole class, so every instance handles it when it is
      /// executed on or routed to that instance.
      /// </summary>
      public static readonly ICommand ResetSearchCommand;

      /// <summary>
      /// Mutable backing list; readOnlySearchResult wraps this same instance, so bindings to
      /// SearchResult see every change live.
      /// </summary>
      private readonly ObservableCollection<IBaseItem> searchResult;
      private readonly ReadOnlyObservableCollection<IBaseItem> readOnlySearchResult;
      private AutoCompleteBox autoCompleteBox;
      private Button closeSearchButton;
      #endregion

      #region ctors
      static ParameterTreeSearchPanel()
      {
         TitleProperty =
            DependencyProperty.Register("Title",
                                        typeof(string),
                                        typeof(ParameterTreeSearchPanel),
                                        new PropertyMetadata(string.Empty));

         IsTitleVisibleProperty =
            DependencyProperty.Register("IsTitleVisible",
                                        typeof(bool),
                                        typeof(ParameterTreeSearchPanel),
                                        new PropertyMetadata(false));

         // Two-way by default, so a bound toggle in the view writes its value back. The change
         // callback resets the search when the value becomes false.
         IsSearchingProperty =
            DependencyProperty.Register("IsSearching",
                                        typeof(bool),
                                        typeof(ParameterTreeSearchPanel),
                                        new FrameworkPropertyMetadata(false,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnIsSearchingChanged));

         ParameterGroupProperty =
            DependencyProperty.Register("ParameterGroup",
                                        typeof(IParameterGroup),
                                        typeof(ParameterTreeSearchPanel),
                                        new PropertyMetadata(null,
                                                             OnParameterGroupChanged));

         // Shares the AutoCompleteBox property identifier instead of registering a new one, with a
         // default of 3 on this control.
         MinimumPrefixLengthProperty =
            AutoCompleteBox.MinimumPrefixLengthProperty.AddOwner(typeof(ParameterTreeSearchPanel),
                                                                 new FrameworkPropertyMetadata(3));
         MaximalNumberOfSearchRecommendationLinesProperty =
            DependencyProperty.Register("MaximalNumberOfSearchRecommendationLines",
                                        typeof(int),
                                        typeof(ParameterTreeSearchPanel),
                                        new PropertyMetadata(4));

         // Makes WPF look up the theme style keyed by this type; that template must name its parts
         // PART_AutoCompleteBox and PART_CloseSearchButton.
         DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterTreeSearchPanel),
                                                  new FrameworkPropertyMetadata(typeof(ParameterTreeSearchPanel)));

         ResetSearchCommand = new RoutedCommand("ResetSearch", typeof(ParameterTreeSearchPanel));
         CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeSearchPanel),
                                                    new CommandBinding(ResetSearchCommand, OnResetSearchCommandExecute));

      }

      public ParameterTreeSearchPanel()
      {
         searchResult = new ObservableCollection<IBaseItem>();
         // Each change to the results triggers a command requery, so CanExecute states bound in
         // the template are re-evaluated.
         searchResult.CollectionChanged += OnSearchResultCollectionChanged;
         readOnlySearchResult = new ReadOnlyObservableCollection<IBaseItem>(searchResult);
      }
      #endregion

      #region Properties

      /// <summary>
      /// Gets or sets the title of the element.
      /// </summary>
      /// <value>The title.</value>
      [Category("Basler")]
      public string Title
      {
         get
         {
            return (string)GetValue(TitleProperty);
         }
         set
         {
            SetValue(TitleProperty, value);
         }
      }


      /// <summary>
      /// Gets or sets a value indicating whether title should be displayed.
      /// </summary>
      /// <value><c>true</c> if title should be displayed; otherwise, <c>false</c>.</value>
      [Category("Basler")]
      public bool IsTitleVisible
      {
         get
         {
            return (bool)GetValue(IsTitleVisibleProperty);
         }
         set
         {
            SetValue(IsTitleVisibleProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets whether the search is in progress.
      /// </summary>
      /// <value><c>true</c> if search is in progress; otherwise, <c>false</c>.</value>
      [Browsable(false)]
      public bool IsSearching
      {
         get
         {
            return (bool)GetValue(IsSearchingProperty);
         }
         set
         {
            SetValue(IsSearchingProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets a value of the parameter group to search in.
      /// </summary>
      /// <value>The parameter group to search in.</value>
      [Category("Basler")]
      public IParameterGroup ParameterGroup
      {
         get
         {
            return (IParameterGroup)GetValue(ParameterGroupProperty);
         }
         set
         {
            SetValue(ParameterGroupProperty, value);
         }
      }

      /// <summary>
      /// Gets the search result collection of parameter names.
      /// </summary>
      /// <value>The search result.</value>
      [Browsable(false)]
      public ReadOnlyObservableCollection<IBaseItem> SearchResult
      {
         get
         {
            return readOnlySearchResult;
         }
      }

      /// <summary>
      /// Gets or sets the minimum prefix length which is length of string used to initialize search.
      /// </summary>
      /// <value>The length of the minimum prefix.</value>
      [Category("Basler")]
      public int MinimumPrefixLength
      {
         get
         {
            return (int)GetValue(MinimumPrefixLengthProperty);
         }
         set
         {
            SetValue(MinimumPrefixLengthProperty, value);
         }
      }

      /// <summary>
      /// Gets or sets the maximum number of search recommendation lines which will be shown.
      /// </summary>
      /// <value>The maximum number of search recommendation lines.</value>
      [Category("Basler")]
      public int MaximalNumberOfSearchRecommendationLines
      {
         get
         {
            return (int)GetValue(MaximalNumberOfSearchRecommendationLinesProperty);
         }
         set
         {
            SetValue(MaximalNumberOfSearchRecommendationLinesProperty, value);
         }
      }
      #endregion

      #region Overrides
      /// <summary>
      /// Handlers are detached from the previous parts before the lookup. If the template is
      /// applied again, the discarded parts stop calling into this control. A missing part leaves
      /// the field null, and the handlers check for that.
      /// </summary>
      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
         if (autoCompleteBox != null)
         {
            autoCompleteBox.Populating -= OnAutoCompletePopulating;
            autoCompleteBox.SelectionCommitted -= OnSelectionCommitted;
            autoCompleteBox.GotKeyboardFocus -= OnAutoCompleteGotKeyboardFocus;
         }
         autoCompleteBox = GetTemplateChild("PART_AutoCompleteBox") as AutoCompleteBox;
         if (autoCompleteBox != null)
         {
            autoCompleteBox.Populating += OnAutoCompletePopulating;
            autoCompleteBox.SelectionCommitted += OnSelectionCommitted;
            autoCompleteBox.GotKeyboardFocus += OnAutoCompleteGotKeyboardFocus;
         }

         if (closeSearchButton != null)
         {
            closeSearchButton.IsVisibleChanged -= OnCloseSearchButtonVisibleChanged;
         }
         closeSearchButton = GetTemplateChild("PART_CloseSearchButton") as Button;
         if (closeSearchButton != null)
         {
            closeSearchButton.IsVisibleChanged += OnCloseSearchButtonVisibleChanged;
         }
      }

      private static void OnIsSearchingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var @this = (ParameterTreeSearchPanel)d;
         @this.OnIsSearchingChanged(e);
      }

      private static void OnResetSearchCommandExecute(object sender, ExecutedRoutedEventArgs e)
      {
         var @this = (ParameterTreeSearchPanel)sender;
         @this.ResetSearch();
      }


      private static void OnParameterGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var @this = (ParameterTreeSearchPanel)d;
         // Before the template is applied there is no box to clear, so group changes are ignored
         // until then.
         if (@this.autoCompleteBox == null)
         {
            return;
         }
         @this.OnParameterGroupChanged(e);
      }

      private static string SafeTrim(string @string)
      {
         return @string == null ? null : @string.Trim();
      }

      /// <summary>
      /// Plain substring test in the current culture, ignoring case. For example, "gain" matches
      /// "Gain Auto". Empty text matches every name, because IndexOf returns 0 for an empty string.
      /// </summary>
      private static bool Matches(string name,
                                  string text)
      {
         return name.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
      }


      private void OnAutoCompleteGotKeyboardFocus(object sender,
                                                  KeyboardFocusChangedEventArgs e)
      {
         if (autoCompleteBox != null)
         {
            // Opening the drop-down on focus shows the current suggestions without further typing.
            autoCompleteBox.IsDropDownOpen = true;
         }
      }

      private void OnIsSearchingChanged(DependencyPropertyChangedEventArgs e)
      {
         // The boxed new value is compared with false. Turning IsSearching on does nothing here;
         // only turning it off resets the search.
         if (false.Equals(e.NewValue) && autoCompleteBox != null)
         {
            ResetSearch();
         }
      }


      private void OnParameterGroupChanged(DependencyPropertyChangedEventArgs e)
      {
         // Setting IsSearching to false afterwards can fire OnIsSearchingChanged, which resets
         // once more; repeating the reset leaves the same state.
         ResetSearch();
         IsSearching = false;
      }

      private void OnSelectionCommitted(object sender,
                                        RoutedEventArgs e)
      {
         var localAutoCompleteBox = (AutoCompleteBox)sender;
         // Queued on the Dispatcher, so population runs after the current handler returns and uses
         // SearchText as it is then.
         Dispatcher.BeginInvoke(new Action(() =>
         {
            Populate(localAutoCompleteBox.SearchText);
         }));
      }

      private void OnSearchResultCollectionChanged(object sender,
                                                   NotifyCollectionChangedEventArgs e)
      {
         CommandManager.InvalidateRequerySuggested();
      }


      private void OnAutoCompletePopulating(object sender,
                                            PopulatingEventArgs e)
      {
         // e.Parameter carries the text the box is searching for.
         Populate(e.Parameter);
      }

      private void ResetSearch()
      {
         // The text is cleared before the null check, so the box is emptied even without a group.
         // autoCompleteBox must already exist here.
         autoCompleteBox.Text = string.Empty;
         if (ParameterGroup == null)
         {
            return;
         }
         // A null filter removes the text filter set by PopulateFilter.
         ParameterGroup.Filter = null;
         ParameterGroup.CollapseAllCategories();
         ParameterGroup.MoveParameterSelectionToFirst();
      }

      private void Populate(string searchText)
      {
         // Results are cleared and refilled one item at a time, and each add raises
         // CollectionChanged. With no group, FindItems yields null, so the list stays empty and
         // PopulateFilter returns early.
         searchText = SafeTrim(searchText);
         searchResult.Clear();
         foreach (var parameter in (FindItems(searchText) ?? Enumerable.Empty<IBaseItem>()))
         {
            searchResult.Add(parameter);
         }
         PopulateFilter(searchText);
      }


      /// <summary>
      /// Returns null rather than an empty list when there is no group; Populate treats both the
      /// same.
      /// </summary>
      private IEnumerable<IBaseItem> FindItems(string text)
      {
         if (ParameterGroup == null)
         {
            return null;
         }

         var result = new List<IBaseItem>();
         foreach (var parameter in ParameterGroup.Items)
         {
            result.AddRange(FindItems(parameter, text));
         }
         return result;
      }


      /// <summary>
      /// Depth-first walk where only categories contain children. Top-level items are not tested
      /// themselves, only what lies inside them, and a matching item is yielded before its matching
      /// descendants. For example, with Cat A{Gain, Cat B{GainAuto}} and "gain", the results are
      /// Gain, then GainAuto.
      /// </summary>
      private IEnumerable<IBaseItem> FindItems(IBaseItem parentItem,
                                               string text)
      {
         var category = parentItem as ICategory;
         if (category != null)
         {
            foreach (var item in category.Items)
            {
               if (Matches(item.DisplayName, text))
               {
                  yield return item;
               }

               foreach (var result in FindItems(item, text))
               {
                  yield return result;
               }
            }
         }
      }

      private void PopulateFilter(string searchText)
      {
         if (ParameterGroup == null)
         {
            return;
         }
         // The trimmed text, possibly null, becomes the filter, and all categories are expanded so
         // the matches are visible.
         ParameterGroup.Filter = searchText;
         ParameterGroup.ExpandAllCategories();
      }

      private void OnCloseSearchButtonVisibleChanged(object sender,
                                                     DependencyPropertyChangedEventArgs e)
      {
         // When the close button becomes visible, focus moves to the search box. That focus in
         // turn opens its drop-down through OnAutoCompleteGotKeyboardFocus.
         if (closeSearchButton != null && closeSearchButton.IsVisible && autoCompleteBox != null)
         {
            autoCompleteBox.Focus();
         }
      }
      #endregion
   }
}
