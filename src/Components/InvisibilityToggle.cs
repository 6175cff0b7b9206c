/*
 * Flips the held DisplayModel's Visible flag on each Toggle call, so two calls restore the
 * original state.
 */
using ZenreZo.Components;

namespace ZenreZo.Components
{
	internal class InvisibilityToggle : Component
	{
			//!-Toggles Visible property of the DisplayModel component

		private DisplayModel _model;

		public InvisibilityToggle(DisplayModel model)
		{
			_model = model;

		}

		public void Toggle()
		{
			_model.Visible = !_model.Visible;
		}
	}
}
