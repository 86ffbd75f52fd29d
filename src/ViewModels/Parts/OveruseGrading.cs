/*
 * Observable view model with no members; BodyViewModel holds one instance.
 */
namespace VSPaintMVVM.ViewModels.Parts
{
    public class OveruseGrading : ViewModelBase
    {
    }
}
