/*
 * Code-behind for a search card's bottom section, which only loads its markup and adds no
 * behaviour.
 */
using System.Net.Http;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using VSPaintMVVM.Views.Windows;

namespace VSPaintMVVM.Views.Parts.Body.Content.HSearchTab.HomeCardBody;

public partial class HomeSearchDlcCardBottom : UserControl
{
    public HomeSearchDlcCardBottom()
    {
        InitializeComponent();
    }
}
