namespace quateza.client.Classes.Utils
{
	/// <summary>
	/// How a signature field is scaled into view: a primary mode with its width and height share of
	/// the view (percent), a fallback, and the share of the screen (percent, 0 = not set) a signing
	/// dialog takes.
	/// </summary>
	public class ScaleSettings
	{
		public enum ScaleMode
		{
			setWidth,
			setHeight,
			zoomToPercentage,
			zoomToPercentageFit
		}

		private ScaleMode m_ePrimaryMode;
		private int m_iPrimaryPercent;
		private int m_iPrimarySecondPercent;
		private ScaleFallbackMode m_eFallbackMode;
		private int m_iWidthPercent;
		private int m_iHeightPercent;

		public ScaleSettings(ScaleMode a_ePrimaryMode, int a_iPrimaryPercent, int a_iPrimarySecondPercent, ScaleFallbackMode a_eFallbackMode, int a_iWidthPercent, int a_iHeightPercent)
		{
			m_ePrimaryMode = a_ePrimaryMode;
			m_iPrimaryPercent = a_iPrimaryPercent;
			m_iPrimarySecondPercent = a_iPrimarySecondPercent;
			m_eFallbackMode = a_eFallbackMode;
			m_iWidthPercent = a_iWidthPercent;
			m_iHeightPercent = a_iHeightPercent;
		}

		public ScaleMode GetPrimaryMode()
		{
			return m_ePrimaryMode;
		}

		public int GetPrimaryPercent()
		{
			return m_iPrimaryPercent;
		}

		public int GetPrimarySecondPercent()
		{
			return m_iPrimarySecondPercent;
		}

		public ScaleFallbackMode GetFallbackMode()
		{
			return m_eFallbackMode;
		}

		public int GetWidthPercent()
		{
			return m_iWidthPercent;
		}

		public int GetHeightPercent()
		{
			return m_iHeightPercent;
		}
	}

	/// <summary>
	/// What a signing dialog does with its size: None keeps the designed size, Screen applies the
	/// percentages of ScaleSettings.
	/// </summary>
	public enum ScaleFallbackMode
	{
		None,
		Screen
	}
}
