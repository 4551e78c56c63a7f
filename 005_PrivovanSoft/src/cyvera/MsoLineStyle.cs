namespace cyvera {
	/*
	 * Specifies a microsoft office shared line type.
	 * 
	 */
	public enum MsoLineStyle {
		/// <summary>
		/// Compound line kinds numbered 0 to 5 with no gaps. Mixed is last.
		/// </summary>
		msoLineSingle = 0,
		msoLineThinThin = 1,
		msoLineThickThin = 2,
		msoLineThinThick = 3,
		msoLineThickBetweenThin = 4,
		msoLineStyleMixed = 5
	}
}
