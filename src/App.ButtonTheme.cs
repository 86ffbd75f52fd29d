/*
 * Builds in code a control theme for Button: a centered 40 by 40 square with a transparent
 * background and white text, whose template is a single named ContentPresenter bound to the
 * button's background, content and padding. Nested styles find that presenter by name and swap its
 * background for the pointer-over, pressed and disabled states. An "accent" class repeats these
 * states with accent resource keys. Pressing also shrinks the button slightly, animated through a
 * render-transform transition. Most brushes are dynamic resources looked up by key, so changing a
 * resource updates the buttons that use it.
 */
using System;
using Avalonia;
using Avalonia.Animation;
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
using Avalonia.Media.Transformation;
using Avalonia.Styling;
using VSPaintMVVM.ViewModels;
using VSPaintMVVM.Views;

namespace VSPaintMVVM
{
    public partial class App : Application
    {
        /// <summary>
        /// Each call builds and returns a new ControlTheme object.
        /// </summary>
        internal static ControlTheme CreateButtonTheme()
        {
            var theme = new ControlTheme(typeof(Button));
            // An alpha byte of 00 makes this brush fully transparent, so plain buttons show no
            // fill until a state style paints the presenter.
            theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(0x00FFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(0xFFFFFFFFu)));
            theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new DynamicResourceExtension("ButtonPadding")));
            theme.Setters.Add(new Setter(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            theme.Setters.Add(new Setter(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center));
            theme.Setters.Add(new Setter(Layoutable.WidthProperty, 40d));
            theme.Setters.Add(new Setter(Layoutable.HeightProperty, 40d));
            // An explicit "none" gives the transition a defined starting value when the pressed
            // state applies scale(0.98), and a target to return to on release.
            theme.Setters.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("none")));
            theme.Setters.Add(new Setter(Animatable.TransitionsProperty, new Transitions
            {
                new TransformOperationsTransition
                {
                    Property = Visual.RenderTransformProperty,
                    Duration = TimeSpan.FromMilliseconds(75)
                }
            }));
            // The template has no border, only a presenter registered in the template's name scope
            // as PART_ContentPresenter. Every state selector below finds it by that name, so
            // renaming it here would leave those styles matching nothing.
            theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Button>((button, scope) =>
                new ContentPresenter
                {
                    Name = "PART_ContentPresenter",
                    [!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty),
                    [!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty),
                    [!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty),
                    RecognizesAccessKey = true,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center
                }.RegisterInNameScope(scope))));

            // Nesting() anchors the selector to the themed Button, so ":pointerover" tests the
            // button itself. The setter then targets the presenter inside its template, replacing
            // the template-bound transparent background.
            var pointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            pointerOver.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("ButtonBackgroundPointerOver")));
            theme.Children.Add(pointerOver);

            var pressed = new Style(x => x.Nesting().Class(":pressed"));
            // This setter applies to the button rather than the presenter, so the whole control
            // scales to 98% over the 75 ms transition declared above.
            pressed.Setters.Add(new Setter(Visual.RenderTransformProperty, TransformOperations.Parse("scale(0.98)")));
            theme.Children.Add(pressed);

            var pressedPresenter = new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            // The pressed fill is a fixed opaque color literal rather than a resource, so resource
            // changes do not affect it.
            pressedPresenter.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0xFFE8BCF0u)));
            theme.Children.Add(pressedPresenter);

            var disabled = new Style(x => x.Nesting().Class(":disabled").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            disabled.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("ButtonBackgroundDisabled")));
            theme.Children.Add(disabled);

            // The child styles are nested under this class selector, so each of their selectors
            // applies only to buttons that also carry the "accent" class.
            var accent = new Style(x => x.Nesting().Class("accent"));

            // This selector has no pseudo-class, so accent buttons get a filled background at
            // rest, unlike plain buttons, which stay transparent.
            var accentPresenter = new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            accentPresenter.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("AccentButtonBackground")));
            accent.Children.Add(accentPresenter);

            var accentPointerOver = new Style(x => x.Nesting().Class(":pointerover").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            accentPointerOver.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("AccentButtonBackgroundPointerOver")));
            accent.Children.Add(accentPointerOver);

            var accentPressed = new Style(x => x.Nesting().Class(":pressed").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            accentPressed.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0xFFE8BCF0u)));
            accent.Children.Add(accentPressed);

            var accentDisabled = new Style(x => x.Nesting().Class(":disabled").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
            accentDisabled.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new DynamicResourceExtension("AccentButtonBackgroundDisabled")));
            accent.Children.Add(accentDisabled);

            theme.Children.Add(accent);

            return theme;
        }
    }
}
