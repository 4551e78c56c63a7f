/*
 * Holds several independent pieces of a document library. SectionTriple reads, writes and
 * describes three Vector3Record values in a fixed order, and LayoutRecord2 reads a single 32-bit
 * field. Two static classes hold default and alternate settings. TimestampClient builds a
 * BouncyCastle timestamp request from a digest of the caller's stream, posts it over HTTP and
 * checks the reply before returning the encoded token. BlockContainer lays out a paragraph's
 * lines, measures and shifts them, tests for overflow and places floating shapes and footnotes.
 * LayoutStrategy checks the source's parameters, picks its processing modules and tracks output
 * passes, and TextRun is a text node whose value is never null.
 */
using System;

[RecordAttribute(C = 36)]
internal sealed class SectionTriple : Describable {

	private Vector3Record first;

	private Vector3Record second;

	private Vector3Record third;

	/// <summary>
	/// Starts each section as an empty record, so AppendDescription works even before ReadFrom has
	/// run.
	/// </summary>
	public SectionTriple() {
		this.FirstSection = new Vector3Record();
		this.SecondSection = new Vector3Record();
		this.ThirdSection = new Vector3Record();
	}

	public Vector3Record FirstSection {
		get { return first; }
		set { first = value; }
	}

	public Vector3Record SecondSection {
		get { return second; }
		set { second = value; }
	}

	public Vector3Record ThirdSection {
		get { return third; }
		set { third = value; }
	}

	/// <summary>
	/// Reads the three sections in the same order that WriteTo writes them. Changing the order in
	/// one method without the other breaks round-tripping.
	/// </summary>
	public override void ReadFrom(System.IO.BinaryReader reader) {
		this.FirstSection = ReaderHelper.Z<Vector3Record>(reader);
		this.SecondSection = ReaderHelper.Z<Vector3Record>(reader);
		this.ThirdSection = ReaderHelper.Z<Vector3Record>(reader);
	}

	public override void WriteTo(System.IO.BinaryWriter writer) {
		BinaryWriterExtensions.WriteTo<Vector3Record>(writer, this.FirstSection);
		BinaryWriterExtensions.WriteTo<Vector3Record>(writer, this.SecondSection);
		BinaryWriterExtensions.WriteTo<Vector3Record>(writer, this.ThirdSection);
	}

	/// <summary>
	/// Writes the base description first, then a label line before each section's own description.
	/// </summary>
	public override void AppendDescription(System.Text.StringBuilder builder) {
		base.AppendDescription(builder);
		builder.AppendLine(StringTable.Z(-1807013513));
		this.FirstSection.AppendDescription(builder);
		builder.AppendLine(StringTable.Z(-1807013532));
		this.SecondSection.AppendDescription(builder);
		builder.AppendLine(StringTable.Z(-1807013553));
		this.ThirdSection.AppendDescription(builder);
	}

}

[EmfRecordAttribute(y = EmfRecordType.EMR_SETLAYOUT, U = 12u)]
internal sealed class LayoutRecord2 : EmfRecordBase {

	private uint wordCount;

	public LayoutRecord2() {
	}

	public uint WordCount {
		get { return wordCount; }
		set { wordCount = value; }
	}

	/// <summary>
	/// Only this one 32-bit value is read from the record body.
	/// </summary>
	public override void ReadFields(System.IO.BinaryReader reader) {
		this.WordCount = reader.ReadUInt32();
	}

}

internal static class DefaultSettings8 {

	/// <summary>
	/// These fields are readonly, so each reference stays fixed after type initialization.
	/// </summary>
	public static readonly string DefaultName = ResourceKeys.nh;

	public static readonly string[] DefaultAliases = new string[] {
		ResourceKeys.Qh
	};

	/// <summary>
	/// The filter combines one existing binding with a rule built over the range 1 to 65535.
	/// </summary>
	public static readonly Binding DefaultFilter = ColorDefaults.Z(new Binding[] {
		ColorDefaults.eqr,
		RuleBuilder.Z(ColorDefaults.m, 1, 65535, (string)null)
	});

	public static readonly INode DefaultKind = Catalog.Hh;

	public static readonly ElementKind3 DefaultFlags = ElementKind3.None;

}

internal static class AlternateSettings4 {

	/// <summary>
	/// Unlike DefaultSettings8, these fields are not readonly, so any code in the assembly can
	/// replace them at run time.
	/// </summary>
	public static string AlternateName = ResourceKeys.q;

	public static string[] AlternateAliases = new string[] {
		ResourceKeys.H
	};

	public static Binding AlternateFilter = RuleBuilder.Z(ColorDefaults.n);

	public static INode AlternateKind = Catalog.D;

	public static ElementKind3 AlternateFlags = ElementKind3.Inherited;

}

internal sealed class TimestampClient {

	private readonly string serverUrl;

	private string clientName;

	private string clientVersion;

	private SignerBase clientCertificate;

	private HashAlgorithm hashAlgorithm;

	private string userName;

	private System.Net.IWebProxy proxy;

	private string password;

	/// <summary>
	/// A null URL throws at once. Client name and version come from the assembly that contains
	/// DocumentModel, and the hash algorithm starts as SHA512.
	/// </summary>
	public TimestampClient(string serverUrl) {
		if (serverUrl == null) {
			throw new ArgumentNullException(StringTable.Z(-1807019060));
		}

		this.serverUrl = serverUrl;
		System.Reflection.Assembly assembly = typeof(DocumentModel).Assembly;
		this.ClientName = assembly.GetName().Name;
		Version version = assembly.GetName().Version;
		// The version can be absent from an assembly name, in which case ClientVersion stays null.
		this.ClientVersion = (object)version != null ? version.ToString() : null;
		this.HashAlgorithm = HashAlgorithm.SHA512;
	}

	public string ServerUrl {
		get { return serverUrl; }
	}

	public string ClientName {
		get { return clientName; }
		set { clientName = value; }
	}

	public string ClientVersion {
		get { return clientVersion; }
		set { clientVersion = value; }
	}

	public SignerBase ClientCertificate {
		get { return clientCertificate; }
		set { clientCertificate = value; }
	}

	public HashAlgorithm HashAlgorithm {
		get { return hashAlgorithm; }
		set { hashAlgorithm = value; }
	}

	public string UserName {
		get { return this.userName; }
		set { this.userName = value; }
	}

	public System.Net.IWebProxy Proxy {
		get { return this.proxy; }
		set { this.proxy = value; }
	}

	public string Password {
		get { return this.password; }
		set { this.password = value; }
	}

	/// <summary>
	/// Estimates signature space by requesting a real timestamp for a one-byte stream and adding 50
	/// bytes of margin. Each call therefore makes a network round trip and throws under the same
	/// conditions as RequestTimestamp.
	/// </summary>
	internal int GetSignatureSize() {
		return this.RequestTimestamp(new System.IO.MemoryStream(new byte[] {
				1
			})).Length + 50;
	}

	/// <summary>
	/// Hashes the stream, posts a timestamp request to ServerUrl and runs a chain of checks on the
	/// reply. Any failed check throws InvalidOperationException. On success it returns the
	/// DER-encoded timestamp token.
	/// </summary>
	public byte[] RequestTimestamp(System.IO.Stream data) {
		System.Net.Http.HttpClientHandler handler;
		System.Net.Http.HttpResponseMessage response;
		Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse;
		Org.BouncyCastle.Tsp.TimeStampToken token;
		System.Net.Http.HttpRequestMessage request;
		Org.BouncyCastle.Tsp.TimeStampRequest timeStampRequest;
		System.Collections.Generic.IEnumerable<string> contentTypes;
		System.Net.Http.HttpClient client;

		byte[] digest = ui.Z(ui.Z(data, HashAlgorithm));
		Org.BouncyCastle.Tsp.TimeStampRequestGenerator generator = new Org.BouncyCastle.Tsp.TimeStampRequestGenerator();
		// Asking for the certificate makes the server embed its signing certificate in the token,
		// and the signer lookup near the end depends on that.
		generator.SetCertReq(true);
		// The object identifier comes from HashAlgorithm's name, so it matches the algorithm used
		// to compute the digest. Passing a null nonce means the request carries no nonce.
		timeStampRequest = generator.Generate(Org.BouncyCastle.Security.DigestUtilities.GetObjectIdentifier(HashAlgorithm.ToString()), digest, (Org.BouncyCastle.Math.BigInteger)null);
		handler = new System.Net.Http.HttpClientHandler();
		handler.Proxy = Proxy;
		// The proxy is used only when one is set. Credentials are always attached, even when
		// UserName and Password are null.
		handler.UseProxy = Proxy != null;
		handler.Credentials = new System.Net.NetworkCredential(this.UserName, this.Password);

		// The optional client certificate is converted from its BouncyCastle form before it is
		// added to the handler.
		if (ClientCertificate != null) {
			handler.ClientCertificates.Add(Org.BouncyCastle.Security.DotNetUtilities.ToX509Certificate(ClientCertificate.Z().hvs()));
		}

		client = new System.Net.Http.HttpClient(handler);

		try {
			request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, this.ServerUrl);
			request.Content = new System.Net.Http.ByteArrayContent(timeStampRequest.GetEncoded());
			request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(StringTable.Z(-1807019071));
			// Blocks on the asynchronous send, so the calling thread waits for the whole HTTP
			// exchange.
			response = client.SendAsync(request).Result;
		}
		finally {
			((IDisposable)client).Dispose();
		}

		if (!response.IsSuccessStatusCode) {
			throw new InvalidOperationException(string.Format(StringTable.Z(-1807019233), (object)response.ReasonPhrase));
		}

		// The reply must carry at least one value for the header named here. Only the first value
		// is then checked for the expected prefix.
		if (!response.Content.Headers.TryGetValues(StringTable.Z(-1806821074), out contentTypes) || System.Linq.Enumerable.Count<string>(contentTypes) == 0) {
			throw new InvalidOperationException(StringTable.Z(-1807019145));
		}

		if (!System.Linq.Enumerable.First<string>(contentTypes).StartsWith(StringTable.Z(-1807019180))) {
			throw new InvalidOperationException(string.Format(StringTable.Z(-1807019342), (object)System.Linq.Enumerable.First<string>(contentTypes)));
		}

		byte[] responseBytes = response.Content.ReadAsByteArrayAsync().Result;

		// An empty body is rejected before parsing, because the response constructor needs encoded
		// data.
		if (responseBytes.Length == 0) {
			throw new InvalidOperationException(StringTable.Z(-1807019375));
		}

		timeStampResponse = new Org.BouncyCastle.Tsp.TimeStampResponse(responseBytes);
		// Validate checks the reply against the original request and throws if they do not match.
		// A status other than 0, which means granted, is turned into an exception that names the
		// status.
		timeStampResponse.Validate(timeStampRequest);
		if (timeStampResponse.Status != 0) {
			throw new InvalidOperationException(string.Format(StringTable.Z(-1807019277), (object)timeStampResponse.Status));
		}

		token = timeStampResponse.TimeStampToken;

		// Looks for a certificate in the token that matches the signer ID. Without one the token
		// cannot be verified later, so it is rejected.
		if ((object)System.Linq.Enumerable.FirstOrDefault<Org.BouncyCastle.X509.X509Certificate>(System.Linq.Enumerable.Cast<Org.BouncyCastle.X509.X509Certificate>((System.Collections.IEnumerable)token.GetCertificates(StringTable.Z(-1806909795)).GetMatches((Org.BouncyCastle.X509.Store.IX509Selector)token.SignerID))) == null) {
			throw new InvalidOperationException(StringTable.Z(-1807019317));
		}

		return token.GetEncoded();
	}

}

internal sealed class BlockContainer : ElementGroup {

	public BlockContainer(ElementGroup group) : base(group) {
	}

	/// <summary>
	/// Delegates to the enclosing paragraph layout.
	/// </summary>
	public override PrivovanSoft.Document.Element GetPadding() {
		return ((LayoutNode)Group()).GetPadding();
	}

	/// <summary>
	/// True only when no descendant line reports non-default padding. An empty container also gives
	/// true.
	/// </summary>
	public override bool GetDefaultPadding() {
		return System.Linq.Enumerable.FirstOrDefault<LayoutNode>(Descendants(), line => !((LayoutNode)((object)line as ParagraphLayout2)).GetDefaultPadding()) == null;
	}

	/// <summary>
	/// Reports whether any line has visible content. A line counts when its previous sibling in the
	/// group is a tk, or when its first qualifying item is not a break, or is a break other than a
	/// column or page break. A container whose lines hold only a page or column break reports
	/// false, and ArrangeLines then collapses it to zero height.
	/// </summary>
	public new bool Bounds() {
		return System.Linq.Enumerable.Any<LayoutNode>(Descendants(), line => {
			ParagraphLayout2 paragraphLine = (object)line as ParagraphLayout2;
			if ((object)((ElementGroup)paragraphLine).PreviousInGroup() is tk) {
				return true;
			}
			FootnoteMarker firstItem = System.Linq.Enumerable.FirstOrDefault<FootnoteMarker>(System.Linq.Enumerable.Cast<FootnoteMarker>((System.Collections.IEnumerable)paragraphLine.Descendants()), item => !item.t() && ((LayoutNode)item).GetPadding());
			if (firstItem == null) {
				return false;
			}
			if (!firstItem.IsBreak()) {
				return true;
			}
			if ((object)firstItem is SpecialCharacterElement special) {
				PrivovanSoft.Document.SpecialCharacterType characterType = special.GetCharacterType();
				return characterType != PrivovanSoft.Document.SpecialCharacterType.ColumnBreak && characterType != PrivovanSoft.Document.SpecialCharacterType.PageBreak;
			}
			return true;
		});
	}

	/// <summary>
	/// Measures the lines, sets the container's height and returns the largest line spacing.
	/// Overflows uses that value.
	/// </summary>
	private double ArrangeLines() {
		PrivovanSoft.Document.Drawing.Rectangle bounds;
		PrivovanSoft.Document.Drawing.Rectangle lineBounds;
		ParagraphStyle2 style = ((object)Group() as ParagraphLayout).Bounds();
		double maxSpacing = 0d;
		// With the Exactly rule, the height is fixed at style.b. The lines still compute their
		// spacing, but the returned spacing stays 0.
		if (style.D.Value == PrivovanSoft.Document.LineSpacingRule.Exactly) {
			bounds = ((LayoutNode)this).Bounds;
			((LayoutNode)this).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(bounds.Left, bounds.Top, bounds.Width, style.b.Value);
			foreach (LayoutNode line in Descendants()) {
				((ParagraphLayout2)(object)line).ComputeLineSpacing();
			}
		} else {
			// top only moves upward from 0 when a line starts above the origin. bottom includes
			// each line's spacing below it.
			double top = 0d;
			double bottom = 0d;
			foreach (ParagraphLayout2 line in Descendants()) {
				double spacing = line.ComputeLineSpacing();
				maxSpacing = Math.Max(maxSpacing, spacing);
				lineBounds = ((LayoutNode)line).Bounds;
				top = Math.Min(top, lineBounds.Top);
				bottom = Math.Max(bottom, lineBounds.Bottom + spacing);
			}

			if (style.D.Value == PrivovanSoft.Document.LineSpacingRule.Auto) {
				double height = bottom - top;

				// Auto enforces a minimum height. Example: lines spanning 0 to 10 with style.b
				// equal to 12 give a height of 10, so top becomes -2 and the total height is 12.
				if (height < style.b.Value) {
					top -= style.b.Value - height;
				}
			}

			// Shifts every line down by -top, so the topmost content sits at 0. In the example
			// above, each line moves down by 2.
			foreach (ParagraphLayout2 line in Descendants()) {
				lineBounds = ((LayoutNode)line).Bounds;
				((LayoutNode)line).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(lineBounds.Left, lineBounds.Top - top, lineBounds.Width, lineBounds.Height);
			}

			bounds = ((LayoutNode)this).Bounds;
			((LayoutNode)this).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(bounds.Left, bounds.Top, bounds.Width, bottom - top);
		}

		// A container without visible content takes no vertical space, and its spacing is reported
		// as 0.
		if (!this.Bounds()) {
			bounds = ((LayoutNode)this).Bounds;
			((LayoutNode)this).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(bounds.Left, bounds.Top, bounds.Width, 0d);

			foreach (LayoutNode line in Descendants()) {
				lineBounds = line.Bounds;
				line.Bounds = new PrivovanSoft.Document.Drawing.Rectangle(lineBounds.Left, lineBounds.Top, lineBounds.Width, 0d);
			}

			maxSpacing = 0d;
		}

		return maxSpacing;
	}

	/// <summary>
	/// Tests whether the container's bottom, measured within the nearest following
	/// ContentNavigator, goes past that navigator's height. First throws if no ContentNavigator
	/// follows.
	/// </summary>
	private bool Overflows(PaginationContext context, double lastSpacing) {
		ContentNavigator navigator = (ContentNavigator)(object)System.Linq.Enumerable.First<LayoutNode>(((LayoutNode)this).EnumerateNext(false), node => (object)node is ContentNavigator);
		PrivovanSoft.Document.Drawing.Rectangle absoluteBounds = this.GetAbsoluteBounds(group => (object)group is ContentNavigator);

		if (!this.Bounds()) {
			return absoluteBounds.Bottom > ((LayoutNode)navigator).Bounds.Height;
		}

		double padding = 0d;

		if (!((LayoutNode)this).GetDefaultPadding()) {
			ParagraphLayout paragraph = (ParagraphLayout)(object)Group();
			// Without a pager, the bottom border's width plus its spacing is added. With a pager,
			// the paragraph's bottom padding is added instead.
			padding = context.Pager == null ? paragraph.GetBorders()[3].Z() + paragraph.GetBorders()[3].Spacing : ((LayoutNode)paragraph).GetDefaultPadding().Bottom;
		}

		// Without a pager, the last line's spacing may hang below the limit. Example: bottom 700,
		// padding 5, spacing 8 gives 697, which fits a height of 698.
		double bottom = absoluteBounds.Bottom + padding - (context.Pager == null ? lastSpacing : 0d);
		return bottom > ((LayoutNode)navigator).Bounds.Height;
	}

	/// <summary>
	/// Scans every item of every line for floating shapes and footnote references that affect
	/// pagination. It returns the first blocking result, otherwise Fits.
	/// </summary>
	public LayoutResult FindBreak(PaginationContext context, bool ignoreBackground) {
		if (context.Layout == null || !context.AllowBreak && !context.AllowHyphen) {
			return LayoutResult.Fits;
		}

		foreach (LayoutNode line in Descendants()) {
			foreach (FootnoteMarker item in ((ParagraphLayout2)(object)line).Descendants()) {
				if ((object)item is FloatingShapeElement && context.AllowBreak) {
					PrivovanSoft.Document.Drawing.WrappingStyle wrapping = ((object)((PrivovanSoft.Document.Drawing.ShapeBase)(object)((LayoutNode)item).GetPadding()).Layout as PrivovanSoft.Document.Drawing.FloatingLayout).WrappingStyle;
					// When ignoreBackground is set, shapes behind or in front of text are skipped
					// because they do not push other content.
					if (ignoreBackground && (wrapping == PrivovanSoft.Document.Drawing.WrappingStyle.BehindText || wrapping == PrivovanSoft.Document.Drawing.WrappingStyle.InFrontOfText)) {
						continue;
					}
					LayoutResult shapeResult = item.GetPlacement(context);
					if (shapeResult == LayoutResult.Relayout || shapeResult == LayoutResult.DoesNotFit) {
						return shapeResult;
					}
					continue;
				}

				if (item.M() && !ignoreBackground && context.AllowHyphen) {
					PrivovanSoft.Document.Note note = (PrivovanSoft.Document.Note)(object)((LayoutNode)item).GetPadding().Parent;
					// Only footnotes are handled here. An item whose previous item belongs to the
					// same note is skipped, so each note is examined once per run of items.
					if (note.NoteType != PrivovanSoft.Document.NoteType.Footnote) {
						continue;
					}
					if (item.Previous() != null && (object)item.Previous().GetPadding() == (object)note) {
						continue;
					}

					// context.Lines is searched by note reference. Only the first matching entry
					// is used.
					FloatItem entry = System.Linq.Enumerable.FirstOrDefault<FloatItem>((System.Collections.Generic.IEnumerable<FloatItem>)context.Lines, candidate => (object)candidate.Z.C == (object)note);
					if (entry == null) {
						FloatItem previousEntry = context.Lines.Count > 0 ? context.Lines[context.Lines.Count - 1] : null;
						entry = new FloatItem() {
							Z = new FloatReference() {
								C = note,
								u = context.Layout,
								Z = context.CurrentSection
							}
						};
						context.Lines.Add(entry);
						// Adding a new footnote normally forces a relayout. If the previous entry
						// was already Deferred, the new one is deferred as well.
						if (previousEntry == null || previousEntry.u != FloatState.Deferred) {
							return LayoutResult.Relayout;
						}
						entry.u = FloatState.Deferred;
					}

					// A deferred footnote stops the container from fitting unless KeepTogether is
					// set.
					if (entry.u == FloatState.Deferred && !context.KeepTogether) {
						return LayoutResult.DoesNotFit;
					}
				}
			}
		}

		return LayoutResult.Fits;
	}

	/// <summary>
	/// Rebuilds the container as one zero-height line that spans its full width, then places it. If
	/// placement does not fit, it falls back to LayoutParagraph.
	/// </summary>
	private LayoutResult StartLayout(PaginationContext context) {
		LayoutFirst();
		ParagraphLayout2 line = new ParagraphLayout2(this);
		((LayoutNode)line).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(0d, 0d, ((LayoutNode)this).Bounds.Width, 0d);
		this.AppendChild((LayoutNode)line);
		LayoutResult result = line.GetPlacement(context);
		if (result == LayoutResult.DoesNotFit) {
			result = line.LayoutParagraph(context);
		}
		return result;
	}

	/// <summary>
	/// Positions the container, lays out and arranges its lines, then handles overflow and
	/// renderer-driven reflow. It returns the placement outcome.
	/// </summary>
	public override LayoutResult GetPlacement(PaginationContext context) {
		PrivovanSoft.Document.Drawing.Rectangle bounds;
		LayoutResult result;
		double indent = 0d;
		double lastSpacing;
		ParagraphStyle2 style = ((object)Group() as ParagraphLayout).Bounds();

		// This branch handles a container that starts the paragraph, or one with no earlier
		// container that has visible content. It uses the first-line indent, clamped to at least
		// 0, and starts at the group's top padding.
		if (((LayoutNode)this).GetPadding() || !System.Linq.Enumerable.Any<LayoutNode>(this.EnumerateGroupPrevious(false), node => ((object)node as BlockContainer).Bounds())) {
			indent = Math.Max(0d, style.E.Value);
			double top = ((LayoutNode)Group()).GetDefaultPadding().Top;
			double width = Math.Max(0d, ((LayoutNode)Group()).Bounds.Width - indent);
			PrivovanSoft.Document.Drawing.Rectangle firstBounds;

			if (!style.p.Value) {
				firstBounds = new PrivovanSoft.Document.Drawing.Rectangle(indent, top, width, 0d);
			} else {
				firstBounds = new PrivovanSoft.Document.Drawing.Rectangle(0d, top, width, 0d);
			}

			((LayoutNode)this).Bounds = firstBounds;
		} else {
			// A later container starts at the previous sibling's bottom and takes a hanging indent
			// from a negative style.E. Example: style.E of -18 gives x 18 and a width 18 smaller.
			// A positive indent gives x 0 here.
			double top = ((LayoutNode)this).PreviousInGroup() == null ? 0d : ((LayoutNode)this).PreviousInGroup().Bounds.Bottom;
			double hanging = -Math.Min(0d, style.E.Value);
			double width = Math.Max(0d, ((LayoutNode)Group()).Bounds.Width - hanging);
			PrivovanSoft.Document.Drawing.Rectangle nextBounds;

			// When style.p is set, x stays 0, but the width is still reduced by the indent.
			if (!style.p.Value) {
				nextBounds = new PrivovanSoft.Document.Drawing.Rectangle(hanging, top, width, 0d);
			} else {
				nextBounds = new PrivovanSoft.Document.Drawing.Rectangle(0d, top, width, 0d);
			}

			((LayoutNode)this).Bounds = nextBounds;
		}

		result = StartLayout(context);
		lastSpacing = ArrangeLines();

		if (!context.IsLocked && Overflows(context, lastSpacing)) {
			result = LayoutResult.DoesNotFit;
		} else if (context.Renderer != null && context.AllowOverflow && context.Renderer.Z(this, lastSpacing, indent) == qk.Reflow) {
			bool retry = true;

			while (retry) {
				result = LayoutResult.Fits;
				bool placed = false;

				foreach (ParagraphLayout2 line in Descendants()) {
					LayoutResult lineResult = line.GetPlacement(context);
					// A line that does not fit is reset with LayoutFirst, while the other lines
					// keep their placement.
					if (lineResult == LayoutResult.DoesNotFit) {
						line.LayoutFirst();
					} else {
						placed = true;
						if (lineResult != LayoutResult.Fits) {
							result = lineResult;
							break;
						}
					}
				}

				// If any line was placed, the lines are rearranged and overflow is checked once
				// more. On overflow the container is laid out again from scratch and reports
				// DoesNotFit.
				if (placed) {
					lastSpacing = ArrangeLines();
					if (!context.IsLocked && Overflows(context, lastSpacing)) {
						StartLayout(context);
						ArrangeLines();
						result = LayoutResult.DoesNotFit;
					}
					break;
				}

				qk state;

				// When no line was placed, the content is nudged down by 2 units per step. This
				// repeats until it overflows, the renderer asks for a restart, or it asks for
				// another reflow pass.
				do {
					if (((LayoutNode)this).PreviousInGroup() == null) {
						PrivovanSoft.Document.Drawing.Rectangle groupBounds = ((LayoutNode)Group()).Bounds;
						((LayoutNode)Group()).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(groupBounds.Left, groupBounds.Top + 2d, groupBounds.Width, groupBounds.Height);
					} else {
						bounds = ((LayoutNode)this).Bounds;
						((LayoutNode)this).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(bounds.Left, bounds.Top + 2d, bounds.Width, bounds.Height);
					}

					if (!context.IsLocked && Overflows(context, lastSpacing)) {
						StartLayout(context);
						ArrangeLines();
						result = LayoutResult.DoesNotFit;
						retry = false;
						break;
					}

					state = context.Renderer.Z(this, lastSpacing, indent);
					if (state == qk.Restart) {
						result = StartLayout(context);
						ArrangeLines();
						retry = false;
						break;
					}
				} while (state != qk.Reflow);
			}
		}

		// When IsDirty is set, the width grows to the rightmost line edge and never shrinks.
		if (context.IsDirty) {
			foreach (ParagraphLayout2 line in Descendants()) {
				bounds = ((LayoutNode)this).Bounds;
				double width = Math.Max(bounds.Width, ((LayoutNode)line).Bounds.Right);
				((LayoutNode)this).Bounds = new PrivovanSoft.Document.Drawing.Rectangle(bounds.Left, bounds.Top, width, bounds.Height);
			}
		}

		return result;
	}

	public override void Render(Canvas canvas, RenderOptions options, Matrix transform) {
		transform = transform.hxw();
		transform.Z(((LayoutNode)this).Bounds.Left, ((LayoutNode)this).Bounds.Top);

		// Revision bars are drawn only when they are enabled, both option flags are off, and the
		// direction is left-to-right or no direction source is set.
		if (options.cpz.ShowRevisionLines && !options.D && !options.t && (options.y == null || options.y.kyt().U == PrivovanSoft.Document.TextDirection.LeftToRight)) {
			if (System.Linq.Enumerable.Any<FootnoteMarker>(System.Linq.Enumerable.Cast<FootnoteMarker>((System.Collections.IEnumerable)System.Linq.Enumerable.Where<LayoutNode>(this.EnumerateNext(true), node => (object)node is FootnoteMarker)), item => ((LayoutNode)item).GetPadding() && !item.t() && (object)((LayoutNode)item).GetPadding() is PrivovanSoft.Document.Inline inline && (inline.IsDeleteRevision || inline.IsInsertRevision || inline.IsMoveFromRevision || inline.IsMoveToRevision))) {
				PrivovanSoft.Document.Drawing.Rectangle pageBounds = this.GetAbsoluteBounds(group => (object)group is PageLayout);
				// Links at the group's start or end stretch the bar to the group's top or bottom
				// edge.
				double top = ((LayoutNode)this).PreviousInGroup() == null ? -((LayoutNode)this).Bounds.Top : 0d;
				double bottom = ((LayoutNode)this).NextInGroup() == null ? ((LayoutNode)this).Bounds.Height + (((LayoutNode)Group()).Bounds.Height - ((LayoutNode)this).Bounds.Bottom) : ((LayoutNode)this).Bounds.Height;
				// The bar is drawn halfway into the left padding of options.C, expressed relative
				// to the page's left edge.
				double x = ((LayoutNode)options.C).GetDefaultPadding().Left / 2d - pageBounds.Left;
				PrivovanSoft.Document.Drawing.Point[] points = new PrivovanSoft.Document.Drawing.Point[]
				{
					new PrivovanSoft.Document.Drawing.Point(x, top),
					new PrivovanSoft.Document.Drawing.Point(x, bottom)
				};
				canvas.xYFgZ(points, new PrivovanSoft.Document.Drawing.Pen(PrivovanSoft.Document.Color.Gray) { Width = 1d }, (PrivovanSoft.Document.Drawing.Brush)null, transform);
			}
		}

		base.Render(canvas, options, transform);
	}

	/// <summary>
	/// Also links the last line that has children to the following container's first such line.
	/// Last and First throw if either container has no such line.
	/// </summary>
	public override void LinkNext(LayoutNode next) {
		base.LinkNext(next);
		BlockContainer following = (BlockContainer)(object)next;
		this.PreviousInGroup().LinkNext(((ElementGroup)following).Bounds());
		ParagraphLayout2 lastLine = (object)System.Linq.Enumerable.Last<LayoutNode>(Descendants(), line => ((object)line as ParagraphLayout2).HasChildren()) as ParagraphLayout2;
		ParagraphLayout2 firstLine = (object)System.Linq.Enumerable.First<LayoutNode>(following.Descendants(), line => ((object)line as ParagraphLayout2).HasChildren()) as ParagraphLayout2;
		((ElementGroup)lastLine).PreviousInGroup().LinkNext(((ElementGroup)firstLine).Bounds());
	}

	public override string ToString() {
		return string.Concat(System.Linq.Enumerable.Select<ParagraphLayout2, string>(System.Linq.Enumerable.OfType<ParagraphLayout2>((System.Collections.IEnumerable)Descendants()), line => line.ToString()));
	}

}

internal sealed class LayoutStrategy {

	private ChunkSource source;

	private int passNumber;

	private bool isRetry;

	private bool useMergedUpsampling;

	private km onePassQuantizer;

	private km twoPassQuantizer;

	public LayoutStrategy(ChunkSource source) {
		this.source = source;
		this.SelectModules();
	}

	/// <summary>
	/// Prepares the next output pass. A pending retry pass switches the modules to CrankOutput.
	/// Otherwise it picks a quantizer when needed and sets up a normal or save pass.
	/// </summary>
	public void Advance() {
		if (isRetry) {
			isRetry = false;
			source.jA.kmFgZ(false);
			source.TA.SetState(BufferOp.CrankOutput);
			source.GA.Z(BufferOp.CrankOutput);
		} else {
			if (source.bda && source.G == null) {
				// The two-pass quantizer needs a second pass, so isRetry is set and the next
				// Advance call takes the first branch.
				if (source.bdc && source.bdg) {
					source.jA = this.twoPassQuantizer;
					isRetry = true;
				} else if (source.bde) {
					source.jA = this.onePassQuantizer;
				} else {
					((ChunkStoreFactory)source).Z(BufferError.ModeChange);
				}
			}

			source.QA.Z();
			source.KA.u();
			if (!source.bcw) {
				source.rA.Flush();

				if (source.bda) {
					source.jA.kmFgZ(isRetry);
				}

				source.TA.SetState(isRetry ? BufferOp.SaveAndPass : BufferOp.PassThrough);
				source.GA.Z(BufferOp.PassThrough);
			}
		}

		if (source.drk != null) {
			source.drk.C(passNumber);
			// The second value counts the passes still needed. Example: passNumber 0 with a retry
			// pass gives 2.
			source.drk.y(passNumber + (isRetry ? 2 : 1));

			if (source.bcv && !source.JA.ixv()) {
				ZD progress = source.drk;
				progress.y(progress.y() + (source.bdg ? 2 : 1));
			}
		}
	}

	/// <summary>
	/// Ends a pass. passNumber increases by one each time.
	/// </summary>
	public void Increment() {
		if (source.bda) {
			source.jA.kmFgZ();
		}

		passNumber++;
	}

	public bool IsRetry() {
		return isRetry;
	}

	/// <summary>
	/// Checks the source's parameters, then creates every module it needs. Callers must not use the
	/// other members before the constructor has finished this method.
	/// </summary>
	private void SelectModules() {
		// Only a precision of 8 is accepted. Any other value is reported with that value.
		if (source.i != 8) {
			source.Z(BufferError.BadPrecision, new object[] {
				source.i
			});
		}

		source.hwi();
		this.PrepareRangeTable();

		// Each of q, H and c must be positive.
		if (source.q <= 0 || source.H <= 0 || source.c <= 0) {
			((ChunkStoreFactory)source).Z(BufferError.EmptyImage);
		}

		long rowSize = source.H * source.c;

		if ((int)rowSize != rowSize) {
			((ChunkStoreFactory)source).Z(BufferError.WidthOverflow);
		}

		passNumber = 0;
		useMergedUpsampling = source.hxh();
		this.onePassQuantizer = null;
		this.twoPassQuantizer = null;

		// Without both bda and bcv, all three quantizer flags start false.
		if (!source.bda || !source.bcv) {
			(source.bde, source.bdf, source.bdg) = (false, false, false);
		}

		if (source.bda) {
			if (source.bcw) {
				((ChunkStoreFactory)source).Z(BufferError.NotImplemented);
			}

			// A c other than 3 allows only the one-pass path, and G is cleared. Otherwise an
			// existing G, bdc or neither selects bdf, bdg or bde.
			if (source.c != 3) {
				source.bde = true;
				source.bdf = false;
				source.bdg = false;
				source.G = null;
			} else if (source.G != null) {
				source.bdf = true;
			} else if (source.bdc) {
				source.bdg = true;
			} else {
				source.bde = true;
			}

			if (source.bde) {
				source.jA = new Pm(source);
				// Both quantizers stay in fields so that Advance can switch source.jA between them
				// later.
				this.onePassQuantizer = source.jA;
			}

			if (source.bdg || source.bdf) {
				source.jA = new Gm(source);
				this.twoPassQuantizer = source.jA;
			}
		}

		if (!source.bcw) {
			if (useMergedUpsampling) {
				source.rA = new YCbCrRowDecoder(source);
			} else {
				source.hA = new mm(source);
				source.rA = new hm(source);
			}

			source.TA = new BufferAdapter(source, source.bdg);
		}

		source.QA = new Hm(source);

		if (source.w) {
			source.nA = new oE(source);
		} else {
			source.nA = new Um(source);
		}

		bool needsFullBuffer = source.JA.ixu() || source.bcv;
		source.KA = new Om(source, needsFullBuffer);

		if (!source.bcw) {
			source.GA = new Im(source);
		}

		source.JA.u();

		if (source.drk != null && !source.bcv && source.JA.ixu()) {
			// Example: with s set and bcq 3, there are 2 + 9 = 11 passes. The progress total is
			// then MA times 11.
			int passes = source.s ? (2 + 3 * source.bcq) : source.bcq;
			source.drk.Z(0);
			source.drk.u(source.MA * passes);
			source.drk.C(0);
			source.drk.y(source.bdg ? 3 : 2);
			passNumber++;
		}
	}

	/// <summary>
	/// Builds a 1280-byte table anchored at offset 512. Entries 512 to 767 hold 0 to 255, entries
	/// 768 to 1279 hold 255, and entries below 512 stay 0. A lookup at table[mA + v] therefore
	/// gives v for 0 to 255, 255 for 256 to 767, and 0 for -512 to -1.
	/// </summary>
	private void PrepareRangeTable() {
		byte[] table = new byte[1280];

		int offset = 512;
		source.eA = table;
		source.mA = offset;
		int index = 0;

		for (; index <= 255; index++)
		{
			table[offset + index] = (byte)index;
		}

		for (; index < 768; index++)
		{
			table[offset + index] = 255;
		}
	}
}

internal sealed class TextRun : NodeBase, dn, On, YT {

	private string text;

	/// <summary>
	/// Text starts empty and the setter maps null to empty, so it is never null through the
	/// property.
	/// </summary>
	internal TextRun(ElementContext context) : base(context, ElementKind4.Text) {
		this.text = string.Empty;
	}

	public string Text {
		get { return this.text; }
		set { this.text = value ?? string.Empty; }
	}

	/// <summary>
	/// Copies the text from source, read through dn. The setter is bypassed, so the null-to-empty
	/// rule does not apply here.
	/// </summary>
	protected override void InFgu(On source) {
		this.text = ((dn)(object)source).Text;
	}

	/// <summary>
	/// The text is passed through Convert2.b and then wrapped by context.RAFgZ with CssNames.u
	/// before it is written.
	/// </summary>
	public override void YTFgZ(System.IO.TextWriter writer, TextOutputContext context) {
		writer.Write(context.RAFgZ(CssNames.u, Convert2.b(this.text)));
	}

}
