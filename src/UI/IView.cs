/*
 * Generic view contract with a read-write model and a method that updates it.
 */
using System.Web.UI;

namespace CalsaVel.UI
{
    public interface IView<T>
    {
		T Model { get; set; }

        void UpdateModel();
    }
}
