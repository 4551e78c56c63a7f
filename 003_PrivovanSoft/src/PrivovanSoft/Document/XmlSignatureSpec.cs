/*
 * Holds the settings of a standard security handler on a dictionary node: two strings (njf, njj),
 * an algorithm, a strength value and a revision. Description falls back to Label, and Label falls
 * back to empty. Each setter throws while the node is read-only. LoadState picks an engine class
 * for njb from Algorithm, initializes it and sets njd. EnsureLoaded and ApplyKeyword also use njd,
 * and Transform and Reverse pass bytes to whichever engine is in njb.
 */
using System;
using Org.BouncyCastle.Security;

namespace PrivovanSoft.Document
{
	#region StandardSecurityFilter
	/// <summary> class represents a <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=63">standard security handler</see></summary>
	internal sealed partial class XmlSignatureSpec : xz
	{
		private XmlSignatureSpec(ChainedHashMap A_0)
			: base(A_0)
		{
			// New handlers default to algorithm aecr and to the default revision and strength.
			this.njg = dvl.aecr;
			this.nji = bn.Default;
			this.njh = Alignment.Default;
		}

		///<summary>gets or sets <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=73">user password</see></summary>
		public string Label() => this.njf ?? string.Empty;

		///<summary>gets or sets <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=73">user password</see></summary>
		public void Label(string A_0)
		{
			// Every setter first checks the node's IsReadOnly and throws the aksp exception while
			// it is set.
			if (((ChartNode)this).__n1758cd16148759d64e129660().IsReadOnly)
			{
				throw ExceptionFactory.aksp();
			}
			this.njf = A_0;
		}

		public dvl Algorithm() => this.njg;

		public void Algorithm(dvl A_0)
		{
			if (((ChartNode)this).__n1758cd16148759d64e129660().IsReadOnly)
			{
				throw ExceptionFactory.aksp();
			}
			// Only aecu, aect, aecr and aecs are accepted. Anything else throws an aksg exception
			// built from five message strings.
			if (!A_0.Equals(dvl.aecu) && !A_0.Equals(dvl.aect) && !A_0.Equals(dvl.aecr) && !A_0.Equals(dvl.aecs))
			{
				throw ExceptionFactory.aksg(new object[] { Messages.qrh(-835690990), Messages.qrh(-835432182), Messages.qrh(-835432135), Messages.qrh(-835432153), Messages.qrh(-835432107) });
			}
			this.njg = A_0;
		}

		///<summary>gets or sets <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=89">user access permissions</see></summary>
		public Alignment Strength() => this.njh;

		///<summary>gets or sets <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=89">user access permissions</see></summary>
		public void Strength(Alignment A_0)
		{
			if (((ChartNode)this).__n1758cd16148759d64e129660().IsReadOnly)
			{
				throw ExceptionFactory.aksp();
			}
			this.njh = A_0;
		}

		public bn Revision() => this.nji;

		public void Revision(bn A_0)
		{
			if (((ChartNode)this).__n1758cd16148759d64e129660().IsReadOnly)
			{
				throw ExceptionFactory.aksp();
			}
			this.nji = A_0;
		}

		///<summary>gets or sets <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=73">owner password</see></summary>
		public string Description() => this.njj ?? this.Label();

		///<summary>gets or sets <see href="https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/PDF32000_2008.pdf#page=73">owner password</see></summary>
		public void Description(string A_0)
		{
			if (((ChartNode)this).__n1758cd16148759d64e129660().IsReadOnly)
			{
				throw ExceptionFactory.aksp();
			}
			this.njj = A_0;
		}

		internal bool ApplyKeyword(string A_0)
		{
			// The engine returns bit flags: bit 1 stores A_0 in njf and bit 2 stores it in njj.
			// Any nonzero result marks the handler loaded. Example: a result of 3 sets both fields
			// and returns true.
			int N = this.njb.__n0990b0892a2937e69c513a5c(A_0);
			if ((N & 1) != 0)
			{
				this.njf = A_0;
			}
			if ((N & 2) != 0)
			{
				this.njj = A_0;
			}
			this.njd = N != 0;
			return this.njd;
		}

		internal override void EnsureLoaded()
		{
			// When already loaded, nothing runs. Otherwise nje is given a ccr for this handler. If
			// njd is still false afterwards, nje's allg value is tried through ApplyKeyword, and
			// failure throws ddt.
			if (this.njd)
			{
				return;
			}
			this.nje.tkt(new ccr(this));
			if (this.njd)
			{
				return;
			}

			if (!ApplyKeyword(this.nje.allg()))
			{
				throw new ddt();
			}
		}

		internal override void Register(NodeKind2 A_0)
		{
			// Loading is ensured before the engine registers A_0, so registration never runs on an
			// unloaded handler.
			if (!this.njd)
			{
				EnsureLoaded();
			}

			this.njb.__n0990b0892a2937e69c513a5c(A_0);
		}

		internal override byte[] Transform(byte[] A_0)
		{
			// Transform and Reverse delegate directly to the engine in njb, which LoadState
			// creates.
			return this.njb.__n0990b0892a2937e69c513a5c(A_0);
		}

		internal override byte[] Reverse(byte[] A_0)
		{
			return this.njb.__nd2dae878e42f97472c505fd7(A_0);
		}

		internal void LoadState(byte[] A_0)
		{
			try
			{
				// The node gets pqd(false) for setup and pqd(true) in finally, so that second call
				// runs even if engine creation throws.
				PropertyAccess.mfh((ChartNode)this).pqd(false);
				this.njc = A_0;
				// Engine choice: aecu gives BaseEngine, aecr gives SaltEngine, aecs gives
				// NonceEngine with its flag false, and any other value, including aect, gives
				// ZeroIvEngine.
				if (this.Algorithm().Equals(dvl.aecu))
				{
					this.njb = new BaseEngine(this);
				}
				else if (this.Algorithm().Equals(dvl.aecr))
				{
					this.njb = new SaltEngine(this);
				}
				else if (this.Algorithm().Equals(dvl.aecs))
				{
					this.njb = new NonceEngine(this, false);
				}

				else
				{
					this.njb = new ZeroIvEngine(this);
				}
				// njd becomes true only after the engine's setup call returns without throwing.
				this.njb.__n0990b0892a2937e69c513a5c();
				this.njd = true;
			}
			finally
			{
				PropertyAccess.mfh((ChartNode)this).pqd(true);
			}
		}

		internal static XmlSignatureSpec Create(dvl A_0)
		{
			var N = ChainedHashMap.CreateEmpty();
			// The algorithm is assigned directly to njg, so the setter's check on allowed values
			// does not run here.
			N.__n1018aae38f822837bed0cb59();
			return new XmlSignatureSpec(N) { njg = A_0 };
		}

		private sealed partial class NonceEngine : EngineBase
		{
			public NonceEngine(XmlSignatureSpec A_0, bool A_1) : base(A_0)
			{
				// Keeps the flag passed by LoadState, which is always false there.
				this.njm = A_1;
			}
		}

		private sealed partial class SaltEngine : ZeroIvEngine
		{
			public SaltEngine(XmlSignatureSpec A_0)
				: base(A_0)
			{
			}

			/// <summary>
			/// Each engine class fills its own static constants once, when that class is first
			/// used.
			/// </summary>
			static SaltEngine()
			{
				njp = new byte[] { 0x73, 0x41, 0x6C, 0x54 };
			}
		}

		private partial class ZeroIvEngine : BaseEngine
		{
			public ZeroIvEngine(XmlSignatureSpec A_0)
				: base(A_0)
			{
			}

			static ZeroIvEngine()
			{
				njq = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
			}
		}

		private partial class BaseEngine : EngineBase
		{
			public BaseEngine(XmlSignatureSpec A_0)
				: base(A_0)
			{
			}

			static BaseEngine()
			{
				// Shared engine statics: a text encoding and a digest chosen by message keys, an
				// fp instance and the 32-byte table nju.
				njr = System.Text.Encoding.GetEncoding(Messages.qrh(-835497621));
				njs = new fp();
				njt = DigestUtilities.GetDigest(Messages.qrh(-835502007));
				nju = new byte[]
				{
					0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
					0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
				};
			}
		}

		private abstract partial class EngineBase
		{
			protected EngineBase(XmlSignatureSpec A_0)
			{
				// Each engine keeps its owning handler in njy.
				this.njy = A_0;
			}
		}
	}
	#endregion
}
