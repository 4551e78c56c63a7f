/*
 * Holds one relationship's mode, target and type, detached from any package part.
 */
namespace PrivovanSoft.Document {
	using System;
	using System.IO.Packaging;

	sealed partial class PreservedDocxData : PreservedData {
		#region Nested Relationship class

		sealed class Relationship {
			public TargetMode TargetMode;
			public Uri TargetUri;
			public String RelationshipType;
		}

		#endregion
	}
}
