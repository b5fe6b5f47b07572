/*
 * Builds the navigate-to-field action, pinned at the center of the field boundary's map box and
 * labeled "name, number". The boundary must not be null.
 */
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public static class LaunchNavigationFactory
    {
        public static LaunchNavigationItem Create(Schlag field)
        {
			return new LaunchNavigationItem(ManagementBase.Translate.NavigationZumSchlag)
			{
				Location = field.Schlaggrenze().MapBox.Center,
				PinLabel = field.Name + ", " + field.Nummer
			};
        }
    }
}
