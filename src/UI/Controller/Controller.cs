/*
 * Base for controllers; SetModel assigns a model to a given view.
 */
namespace CalsaVel.UI.Controller
{
    public abstract class Controller<T>
    {
        protected void SetModel(IView<T> _view, T _model)
        {
            _view.Model = _model;
        }
    }
}
