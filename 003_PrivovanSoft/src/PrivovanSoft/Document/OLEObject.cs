/*
 * Models one OLE object in a document, which is either embedded (a byte array held in memory) or
 * linked (a source path with no bytes). The SetEmbedded and SetLinked overloads replace the whole
 * object and return the same instance for chaining. The path-only overloads infer the application
 * from the file extension via GetApp. SetEmpty clears everything, and Clone produces an
 * independent wrapper around the same byte array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents OLE-object inside the document.
	/// </summary>
	public sealed class OLEObject
	{
		private byte[] rawData;

		/// <summary>
		/// True only when there are no bytes and SourceLink is null or whitespace, so an embedded
		/// object whose SourceLink holds a file name is not empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return !(rawData != null || (!String.IsNullOrWhiteSpace(SourceLink)));
			}
		}

		private string _Application;
		public string Application
		{
			get
			{
				return _Application;
			}
		}
		private void SetApplication(string value)
		{
			_Application = value;
		}


		private string _ID;
		public string Id
		{
			get
			{
				return _ID;
			}
		}
		private void SetId(string value)
		{
			_ID = value;
		}

		private bool _AsIcon;
		public bool AsIcon
		{
			get
			{
				return _AsIcon;
			}
			set
			{
				_AsIcon = value;
			}
		}

		private bool _AutoUpdate;
		public bool AutoUpdate
		{
			get
			{
				return _AutoUpdate;
			}
			set
			{
				_AutoUpdate = value;
			}
		}

		private string _Link;
		public string SourceLink
		{
			get
			{
				return _Link;
			}
			set
			{
				_Link = value;
			}
		}

		/// <summary>
		/// Checks only for missing bytes, so a fresh or emptied object also reports true here.
		/// </summary>
		public bool IsLinked
		{
			get
			{
				return rawData == null;
			}
		}

		internal OLEObject()
		{
			rawData = null;
			SourceLink = null;

			SetApplication(null);
			SetId(null);
		}

		/// <summary>
		/// rawData is copied by reference, so the clone and the original share one array. No shown
		/// code writes into that array after it is assigned.
		/// </summary>
		internal OLEObject Clone()
		{
			OLEObject oleObject = new OLEObject();
			oleObject.SetApplication(Application);
			oleObject.SetId(Id);
			oleObject.SourceLink = SourceLink;
			oleObject.rawData = rawData;
			oleObject.AsIcon = AsIcon;
			oleObject.AutoUpdate = AutoUpdate;
			return oleObject;
		}

		/// <summary>
		/// Gets the embedded byte stream of the object.
		/// </summary>
		public MemoryStream GetStream()
		{
			// Throws whenever there are no bytes, which includes an empty object. Otherwise it
			// returns a non-writable stream over the stored array, which does not copy the data.
			if (IsLinked)
				throw new InvalidOperationException(StringTable.Z(-1806945447));
			else
				return new MemoryStream(rawData, false);
		}

		/// <summary>
		/// Removes the data associated with this OLE-object from the document.
		/// </summary>
		public void SetEmpty()
		{
			// AsIcon and AutoUpdate are reset here, but the SetEmbedded and SetLinked overloads
			// leave them as they were.
			SetApplication(null);
			SetId(null);
			AsIcon = false;
			AutoUpdate = false;

			SourceLink = null;
			rawData = null;
		}

		/// <summary>
		/// Replaces the object in document with a new embedded object.
		/// </summary>
		public OLEObject SetEmbedded(Stream stream, string application, string id)
		{
			// A null or blank application throws, while a blank id is replaced with a fresh GUID
			// string.
			if (stream == null)
				throw new ArgumentNullException(StringTable.Z(-1806945648));
			if (String.IsNullOrWhiteSpace(application))
				throw new ArgumentNullException(StringTable.Z(-1806945659));
			if (String.IsNullOrWhiteSpace(id))
				id = Guid.NewGuid().ToString();

			// ToArray copies the whole MemoryStream regardless of its Position, whereas CopyTo on
			// any other stream reads only from the current position to the end.
			var ms = stream as MemoryStream;
			if (ms != null)
				rawData = ms.ToArray();
			else
				using (var mss = new MemoryStream())
				{
					stream.CopyTo(mss);
					rawData = mss.ToArray();
				}

			// Clearing the link makes the object purely embedded. The file-path overload then sets
			// SourceLink again afterwards.
			SourceLink = null;
			SetApplication(application);
			SetId(id);

			return this;
		}

		readonly static Dictionary<string, string> extensionToApp = new Dictionary<string, string> {
			{ StringTable.Z(-1806822173), StringTable.Z(-1806946114) },
			{ StringTable.Z(-1806942571), StringTable.Z(-1806946136) },
			{ StringTable.Z(-1806946159), StringTable.Z(-1806946171) },
			{ StringTable.Z(-1806811377), StringTable.Z(-1806946078) },
			{ StringTable.Z(-1806815976), StringTable.Z(-1806946095) },
			{ StringTable.Z(-1806946243), StringTable.Z(-1806946255) },
			{ StringTable.Z(-1806946276), StringTable.Z(-1806946288) },
			{ StringTable.Z(-1806946193), StringTable.Z(-1806946204) },
			{ StringTable.Z(-1806812501), StringTable.Z(-1806946220) },
			{ StringTable.Z(-1806945348), StringTable.Z(-1806945360) },
			{ StringTable.Z(-1806945385), StringTable.Z(-1806945397) },
			{ StringTable.Z(-1806812919), StringTable.Z(-1806945306) },
			{ StringTable.Z(-1806814171), StringTable.Z(-1806945330) },
			{ StringTable.Z(-1806815917), StringTable.Z(-1806945344) },
			{ StringTable.Z(-1806823329), StringTable.Z(-1806945486) },
			{ StringTable.Z(-1806945506), StringTable.Z(-1806945486) },
			{ StringTable.Z(-1806823540), StringTable.Z(-1806945517) },
			{ StringTable.Z(-1806823528), StringTable.Z(-1806945517) },
			{ StringTable.Z(-1806812257), StringTable.Z(-1806945532) },
			{ StringTable.Z(-1806825151), StringTable.Z(-1806945418) },
			{ StringTable.Z(-1806824827), StringTable.Z(-1806945432) },
			{ StringTable.Z(-1806824710), StringTable.Z(-1806945432) }
		};
		/// <summary>
		/// The extension keeps its dot and is lower-cased, so "Report.XLSX" is looked up as
		/// ".xlsx". A path with no extension, or an extension not in the table, falls back to a
		/// single default value.
		/// </summary>
		static string GetApp(string fileNameOrPath)
		{
			var extn = Path.GetExtension(fileNameOrPath).ToLower();
			string app;
			if (String.IsNullOrWhiteSpace(extn) || !extensionToApp.TryGetValue(extn, out app))
				return StringTable.Z(-1806945542);
			else
				return app;
		}

		/// <summary>
		/// Replaces the object in document with a new embedded object.
		/// </summary>
		public OLEObject SetEmbedded(string path, string application, string id)
		{
			if (String.IsNullOrWhiteSpace(path))
				throw new ArgumentNullException(StringTable.Z(-1806945556));

			// The file is opened read-only and shared for reading. Afterwards SourceLink keeps
			// only the file name, so "C:\docs\a.xlsx" is stored as "a.xlsx" beside the embedded
			// bytes, and IsLinked stays false.
			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				SetEmbedded(stream, application, id).SourceLink = Path.GetFileName(path);

			return this;
		}

		/// <summary>
		/// Replaces the object in document with a new embedded object.
		/// </summary>
		public OLEObject SetEmbedded(string path)
		{
			if (String.IsNullOrWhiteSpace(path))
				throw new ArgumentNullException(StringTable.Z(-1806945567));

			// Passing a null id makes the three-argument overload generate a GUID.
			return SetEmbedded(path, GetApp(path), null);
		}

		/// <summary>
		/// Replaces the object in document with a new linked object.
		/// </summary>
		public OLEObject SetLinked(string path, string application, string id)
		{
			if (String.IsNullOrWhiteSpace(path))
				throw new ArgumentNullException(StringTable.Z(-1806945578));
			if (String.IsNullOrWhiteSpace(application))
				throw new ArgumentNullException(StringTable.Z(-1806945589));
			if (String.IsNullOrWhiteSpace(id))
				id = Guid.NewGuid().ToString();

			// Dropping the bytes is what makes IsLinked true, and the full path, not just the file
			// name, is kept as SourceLink.
			rawData = null;
			SourceLink = path;
			SetApplication(application);
			SetId(id);

			return this;
		}

		/// <summary>
		/// Replaces the object in document with a new linked object.
		/// </summary>
		public OLEObject SetLinked(string path)
		{
			if (String.IsNullOrWhiteSpace(path))
				throw new ArgumentNullException(StringTable.Z(-1806945600));

			// The application comes from GetApp, and the id is generated because null is passed.
			return SetLinked(path, GetApp(path), null);
		}
	}
}
