/*
 * Builds, in code, the control template for menu items. A root border mirrors the item's own
 * background, border and corner settings. Inside it, a panel holds the header presenter and a
 * popup for the submenu. The popup's open state is tied both ways to the item's IsSubMenuOpen.
 * Inside the popup, a fixed-colour border wraps a themed scroll viewer that hosts the child items.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace VSPaintMVVM
{
    public partial class App : Application
    {
        private FuncControlTemplate<MenuItem> CreateMenuItemTemplate()
        {
            // The lambda runs once for each MenuItem the template is applied to, so every item
            // gets its own new element tree.
            return new FuncControlTemplate<MenuItem>((menuItem, scope) =>
            {
                var root = new Border { Name = "root" };
                // Registering names in the template scope lets the templated control and its
                // styles find these elements by name.
                scope.Register("root", root);
                // The ! indexer attaches a binding, so the root border follows the MenuItem's own
                // values.
                root[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
                root[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
                root[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
                root[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

                var panel = new Panel();
                root.Child = panel;

                var headerPresenter = new ContentPresenter { Name = "PART_HeaderPresenter" };
                panel.Children.Add(headerPresenter);
                scope.Register("PART_HeaderPresenter", headerPresenter);
                // Template priority is used here, so a value set locally on the presenter still
                // takes precedence.
                headerPresenter.SetValue(Layoutable.MarginProperty, new Thickness(10, 2, 2, 2), BindingPriority.Template);
                headerPresenter.SetValue(ContentPresenter.VerticalContentAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                headerPresenter.SetValue(ContentPresenter.HorizontalContentAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                headerPresenter[!ContentPresenter.ContentProperty] = new TemplateBinding(HeaderedSelectingItemsControl.HeaderProperty);
                headerPresenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(HeaderedSelectingItemsControl.HeaderTemplateProperty);

                var popup = new Popup { Name = "PART_Popup" };
                panel.Children.Add(popup);
                scope.Register("PART_Popup", popup);
                popup.SetValue(Popup.WindowManagerAddShadowHintProperty, false, BindingPriority.Template);
                // The submenu opens beside the item's right edge, aligned to its top, with no
                // horizontal shift.
                popup.SetValue(Popup.PlacementProperty, PlacementMode.RightEdgeAlignedTop, BindingPriority.Template);
                popup.SetValue(Popup.HorizontalOffsetProperty, 0d, BindingPriority.Template);
                // With light dismiss off, clicking elsewhere does not close the popup on its own.
                popup.SetValue(Popup.IsLightDismissEnabledProperty, false, BindingPriority.Template);
                // TwoWay keeps the popup and IsSubMenuOpen in step in both directions, so a popup
                // that closes itself also updates the item.
                popup[!Popup.IsOpenProperty] = new TemplateBinding(MenuItem.IsSubMenuOpenProperty) { Mode = BindingMode.TwoWay };

                var popupBorder = new Border();
                popup.Child = popupBorder;
                popupBorder.SetValue(Border.BackgroundProperty, new ImmutableSolidColorBrush(0xFF301934u), BindingPriority.Template);
                popupBorder.SetValue(Layoutable.MaxWidthProperty, 200d, BindingPriority.Template);
                // The dynamic resource reference updates the minimum height if that resource
                // changes later.
                popupBorder[!Layoutable.MinHeightProperty] = new DynamicResourceExtension("MenuFlyoutThemeMinHeight");
                popupBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                popupBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(0), BindingPriority.Template);

                var scrollViewer = new ScrollViewer();
                popupBorder.Child = scrollViewer;
                // The theme is looked up from the application's resources each time the template
                // is built; a resource of another type makes the cast throw.
                scrollViewer.SetValue(StyledElement.ThemeProperty, (ControlTheme)this.FindResource("FluentMenuScrollViewer"), BindingPriority.Template);

                var itemsPresenter = new ItemsPresenter { Name = "PART_ItemsPresenter" };
                scrollViewer.Content = itemsPresenter;
                scope.Register("PART_ItemsPresenter", itemsPresenter);
                itemsPresenter[!ItemsPresenter.ItemsPanelProperty] = new TemplateBinding(ItemsControl.ItemsPanelProperty);
                itemsPresenter[!Layoutable.MarginProperty] = new DynamicResourceExtension("MenuFlyoutScrollerMargin");
                // This lets grids in the child items that use shared size groups align their
                // columns across the whole submenu.
                itemsPresenter.SetValue(Grid.IsSharedSizeScopeProperty, true, BindingPriority.Template);

                return root;
            });
        }
    }
}
