namespace PrivovanSoft
{
	/// <summary>
	/// Summary description for CImageStyle.
	/// </summary>
	public class CImageStyle
	{

		#region FIELD HIDING...
		string		imageFolder;
		string		imageSubFolder;
		string		imageFileName;
		string		imageTargetDir;
		int			quality;
		bool		includeImageInHtml;
		bool		makeAbsolutePathToImage;
		internal bool		processed;
		int			imageNumStart;
		bool		preserveImages;
		eImageFormat	imagesFormat;
		#endregion

		public CImageStyle()
		{
			imageNumStart = 1;
			imageFolder = $"Ц";
			imageSubFolder = $"";
			imageFileName = $"";
			preserveImages = true;
			imagesFormat = eImageFormat.Auto;
			imageTargetDir = "";
			quality = 100;
			includeImageInHtml = true;
			makeAbsolutePathToImage = false;
			processed = false;
		}

		/// <summary>
		/// Quality, JPEG Output Quality, 1 - 10 000 (10 000 - Best quality)
		/// </summary>
		public int Quality
		{
			set
			{
				if (value >= 1 && value <= 10000)
					quality = value;
				else if (value > 10000)
					quality = 10000;
				else if (value < 1)
					quality = 1;
			}
			get
			{
				return quality;
			}
		}
		
		public bool IncludeImageInHtml
		{
			set
			{
				includeImageInHtml = value;
			}
			get
			{
				return includeImageInHtml;
			}
		}
		
		public bool MakeAbsolutePathToImage
		{
			set
			{
				makeAbsolutePathToImage = value;
			}
			get
			{
				return makeAbsolutePathToImage;
			}
		}

		/// <summary>
		/// Full path to folder, that will be used for save images, example: "c:/images/"
		/// </summary>
		public string ImageFolder
		{
			set
			{
				imageFolder = value;
			}
			get
			{
				return imageFolder;
			}
		}
		
		/// <summary>
		/// Relative path from HTML folder to folder with images, example:  images/pictures
		/// </summary>
		public string ImageSubFolder
		{
			set
			{
				imageSubFolder = value;
			}
			get
			{
				return imageSubFolder;
			}
		}
		
		public string ImageFileName
		{
			set
			{
				imageFileName = value;
			}
			get
			{
				return imageFileName;
			}
		}
		internal string ImageTargetDir
		{
			set
			{
				imageTargetDir = value;
			}
			get
			{
				return imageTargetDir;
			}
		}
		/// <summary>
		/// Starting file number for storing the converted images.
		/// </summary>
		public int ImageNumStart
		{
			set
			{
				imageNumStart = value;
			}
			get
			{
				return imageNumStart;
			}
		}
		public bool PreserveImages
		{
			set
			{
				preserveImages = value;
			}
			get
			{
				return preserveImages;
			}
		}
		public eImageFormat ImagesFormat
		{
			set
			{
				imagesFormat = value;
			}
			get
			{
				return imagesFormat;
			}
		}
	}
}
