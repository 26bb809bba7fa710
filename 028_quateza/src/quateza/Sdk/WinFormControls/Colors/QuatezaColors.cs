namespace quateza.Sdk.WinFormControls.Colors
{
	public enum QuatezaColors
	{
		/// <summary>
		/// violett base color.
		/// </summary>
		dark_violett,
		/// <summary>
		/// lighter button fillcolor.
		/// </summary>
		button_light,
		/// <summary>
		/// darker button fillcolor.
		/// </summary>
		button_dark,

		/// <summary>
		/// light background color.
		/// </summary>
		light_gray,
		/// <summary>
		/// color for white text.
		/// </summary>
		dirty_white,

		/// <summary>
		/// dark color for green titlebar, forecolor.
		/// </summary>
		greentitle_dark,
		/// <summary>
		/// light color for green titlebar, backcolor.
		/// </summary>
		greentitle_light,

		/// <summary>
		/// Values are implicit and positional; append new colors after orange so earlier ones keep
		/// their numbers.
		/// </summary>
		border_grey,

		mid_violett,

		light_violett,

		button_light_s2,
		button_dark_s2,
		button_border_s2,

		orange
	}
}
