/*
 * Dw is a window object over one DocumentContext. It keeps a few plain settable values and turns
 * many explicit interface events into Subscribe/Unsubscribe calls on the base dispatcher, one
 * constant key per event. Open creates child windows, each with a fresh document and a new Dw. The
 * timer methods start background tasks and register each task's CancellationTokenSource with the
 * context, handing back the source's hash code as the handle that clear and Dispose later use to
 * cancel it. VersionedName is a name and version pair whose equality and hash both come from those
 * two values.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

	/// <summary>
	/// Window implementation. Its only constructor argument is the context, and every lookup, the
	/// timer registry and Document all go through that context.
	/// </summary>
	internal sealed class Dw : MessageDispatcher, IWindow, EventTarget, IDescribed, IJobNotifier, IWindowTimers, IDisposable
	{
		/// <summary>
		/// Shared state for this window. Timer sources are registered into it, so RemoveRequest and
		/// Dispose find them there and not in a field of this class.
		/// </summary>
		private readonly DocumentContext _context;

		private string _label;

		private int _timeout;

		private int _interval;

		private int _retries;

		private int _delay;

		private string _description;

		private bool _closed;

		/// <summary>
		/// Lazily cached navigator. It is null until the Navigator getter first runs.
		/// </summary>
		private R _navigator;

		public Dw(DocumentContext context)
		{
			_context = context;
		}

		public IWindow Current
		{
			get
			{
				// Resolved through the context on every read and never cached, unlike Navigator.
				return _context.DSFgZ().UAFgZ();
			}
		}

		public R Navigator
		{
			get
			{
				// The first read fetches the value from the context and stores it. Later reads
				// return the stored instance without asking the context again.
				return _navigator ?? (_navigator = _context.DSFgZ().UAFgZ<R>());
			}
		}

		public IDocument Document
		{
			get
			{
				return _context;
			}
		}

		public string Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
			}
		}

		/// <summary>
		/// Read-only view of a value set through SetTimeout. The timer methods below take their
		/// delay as an argument and never read this field or Interval, Retries or Delay.
		/// </summary>
		public int Timeout
		{
			get
			{
				return _timeout;
			}
		}

		public void SetTimeout(int value)
		{
			_timeout = value;
		}

		public int Interval
		{
			get
			{
				return _interval;
			}
		}

		public void SetInterval(int value)
		{
			_interval = value;
		}

		public int Retries
		{
			get
			{
				return _retries;
			}
		}

		public void SetRetries(int value)
		{
			_retries = value;
		}

		public int Delay
		{
			get
			{
				return _delay;
			}
		}

		public void SetDelay(int value)
		{
			_delay = value;
		}

		public ILocation Location
		{
			get
			{
				// Comes from the document, which is the context, so this window stores no location
				// of its own.
				return Document.I;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// Becomes true only in Close, and nothing shown resets it. Closing does not cancel timers;
		/// only ClearTimeout, ClearInterval or Dispose do.
		/// </summary>
		public bool IsClosed
		{
			get
			{
				return _closed;
			}
		}

		ServiceRegistry IWindow.History => _context.DSFgZ().UAFgZ();

		/// <summary>
		/// Every event accessor follows one pattern: add and remove pass the same Constants key and
		/// the same false flag, so a handler added through an event is removed under the key it was
		/// added with.
		/// </summary>
		event NodeEventHandler IDescribed.Z
		{
			add
			{
				Subscribe(Constants.t, value, false);
			}
			remove
			{
				Unsubscribe(Constants.t, value, false);
			}
		}

		event NodeEventHandler IDescribed.u
		{
			add
			{
				Subscribe(Constants.M, value, false);
			}
			remove
			{
				Unsubscribe(Constants.M, value, false);
			}
		}

		event NodeEventHandler IDescribed.C
		{
			add
			{
				Subscribe(Constants.e, value, false);
			}
			remove
			{
				Unsubscribe(Constants.e, value, false);
			}
		}

		event NodeEventHandler IDescribed.y
		{
			add
			{
				Subscribe(Constants.O, value, false);
			}
			remove
			{
				Unsubscribe(Constants.O, value, false);
			}
		}

		event NodeEventHandler IDescribed.U
		{
			add
			{
				Subscribe(Constants.p, value, false);
			}
			remove
			{
				Unsubscribe(Constants.p, value, false);
			}
		}

		event NodeEventHandler IDescribed.b
		{
			add
			{
				Subscribe(Constants.k, value, false);
			}
			remove
			{
				Unsubscribe(Constants.k, value, false);
			}
		}

		event NodeEventHandler IDescribed.D
		{
			add
			{
				Subscribe(Constants.m, value, false);
			}
			remove
			{
				Unsubscribe(Constants.m, value, false);
			}
		}

		event NodeEventHandler IDescribed.t
		{
			add
			{
				Subscribe(Constants.I, value, false);
			}
			remove
			{
				Unsubscribe(Constants.I, value, false);
			}
		}

		event NodeEventHandler IDescribed.M
		{
			add
			{
				Subscribe(Constants.d, value, false);
			}
			remove
			{
				Unsubscribe(Constants.d, value, false);
			}
		}

		event NodeEventHandler IDescribed.e
		{
			add
			{
				Subscribe(Constants.x, value, false);
			}
			remove
			{
				Unsubscribe(Constants.x, value, false);
			}
		}

		event NodeEventHandler IDescribed.m
		{
			add
			{
				Subscribe(Constants.E, value, false);
			}
			remove
			{
				Unsubscribe(Constants.E, value, false);
			}
		}

		event NodeEventHandler IDescribed.k
		{
			add
			{
				Subscribe(Constants.v, value, false);
			}
			remove
			{
				Unsubscribe(Constants.v, value, false);
			}
		}

		event NodeEventHandler IDescribed.p
		{
			add
			{
				Subscribe(Constants.N, value, false);
			}
			remove
			{
				Unsubscribe(Constants.N, value, false);
			}
		}

		event NodeEventHandler IDescribed.O
		{
			add
			{
				Subscribe(Constants.H, value, false);
			}
			remove
			{
				Unsubscribe(Constants.H, value, false);
			}
		}

		event NodeEventHandler IDescribed.I
		{
			add
			{
				Subscribe(Constants.q, value, false);
			}
			remove
			{
				Unsubscribe(Constants.q, value, false);
			}
		}

		event NodeEventHandler IDescribed.d
		{
			add
			{
				Subscribe(Constants.c, value, false);
			}
			remove
			{
				Unsubscribe(Constants.c, value, false);
			}
		}

		event NodeEventHandler IDescribed.x
		{
			add
			{
				Subscribe(Constants.A, value, false);
			}
			remove
			{
				Unsubscribe(Constants.A, value, false);
			}
		}

		event NodeEventHandler IDescribed.E
		{
			add
			{
				Subscribe(Constants.X, value, false);
			}
			remove
			{
				Unsubscribe(Constants.X, value, false);
			}
		}

		event NodeEventHandler IDescribed.v
		{
			add
			{
				Subscribe(Constants.P, value, false);
			}
			remove
			{
				Unsubscribe(Constants.P, value, false);
			}
		}

		event NodeEventHandler IDescribed.N
		{
			add
			{
				Subscribe(Constants.j, value, false);
			}
			remove
			{
				Unsubscribe(Constants.j, value, false);
			}
		}

		event NodeEventHandler IDescribed.H
		{
			add
			{
				Subscribe(Constants.y, value, false);
			}
			remove
			{
				Unsubscribe(Constants.y, value, false);
			}
		}

		event NodeEventHandler IDescribed.q
		{
			add
			{
				Subscribe(Constants.G, value, false);
			}
			remove
			{
				Unsubscribe(Constants.G, value, false);
			}
		}

		event NodeEventHandler IDescribed.c
		{
			add
			{
				Subscribe(Constants.g, value, false);
			}
			remove
			{
				Unsubscribe(Constants.g, value, false);
			}
		}

		event NodeEventHandler IDescribed.A
		{
			add
			{
				Subscribe(Constants.Z, value, false);
			}
			remove
			{
				Unsubscribe(Constants.Z, value, false);
			}
		}

		event NodeEventHandler IDescribed.X
		{
			add
			{
				Subscribe(Constants.Q, value, false);
			}
			remove
			{
				Unsubscribe(Constants.Q, value, false);
			}
		}

		event NodeEventHandler IDescribed.P
		{
			add
			{
				Subscribe(Constants.r, value, false);
			}
			remove
			{
				Unsubscribe(Constants.r, value, false);
			}
		}

		event NodeEventHandler IDescribed.G
		{
			add
			{
				Subscribe(Constants.h, value, false);
			}
			remove
			{
				Unsubscribe(Constants.h, value, false);
			}
		}

		event NodeEventHandler IDescribed.K
		{
			add
			{
				Subscribe(Constants.u, value, false);
			}
			remove
			{
				Unsubscribe(Constants.u, value, false);
			}
		}

		event NodeEventHandler IDescribed.T
		{
			add
			{
				Subscribe(Constants.i, value, false);
			}
			remove
			{
				Unsubscribe(Constants.i, value, false);
			}
		}

		event NodeEventHandler IDescribed.J
		{
			add
			{
				Subscribe(Constants.W, value, false);
			}
			remove
			{
				Unsubscribe(Constants.W, value, false);
			}
		}

		event NodeEventHandler IDescribed.g
		{
			add
			{
				Subscribe(Constants.s, value, false);
			}
			remove
			{
				Unsubscribe(Constants.s, value, false);
			}
		}

		event NodeEventHandler IDescribed.n
		{
			add
			{
				Subscribe(Constants.a, value, false);
			}
			remove
			{
				Unsubscribe(Constants.a, value, false);
			}
		}

		event NodeEventHandler IDescribed.Q
		{
			add
			{
				Subscribe(Constants.S, value, false);
			}
			remove
			{
				Unsubscribe(Constants.S, value, false);
			}
		}

		event NodeEventHandler IDescribed.r
		{
			add
			{
				Subscribe(Constants.L, value, false);
			}
			remove
			{
				Unsubscribe(Constants.L, value, false);
			}
		}

		event NodeEventHandler IDescribed.h
		{
			add
			{
				Subscribe(Constants.f, value, false);
			}
			remove
			{
				Unsubscribe(Constants.f, value, false);
			}
		}

		event NodeEventHandler IDescribed.j
		{
			add
			{
				Subscribe(Constants.V, value, false);
			}
			remove
			{
				Unsubscribe(Constants.V, value, false);
			}
		}

		event NodeEventHandler IDescribed.i
		{
			add
			{
				Subscribe(Constants.F, value, false);
			}
			remove
			{
				Unsubscribe(Constants.F, value, false);
			}
		}

		event NodeEventHandler IDescribed.W
		{
			add
			{
				Subscribe(Constants.R, value, false);
			}
			remove
			{
				Unsubscribe(Constants.R, value, false);
			}
		}

		event NodeEventHandler IDescribed.Y
		{
			add
			{
				Subscribe(Constants.w, value, false);
			}
			remove
			{
				Unsubscribe(Constants.w, value, false);
			}
		}

		event NodeEventHandler IDescribed.s
		{
			add
			{
				Subscribe(Constants.z, value, false);
			}
			remove
			{
				Unsubscribe(Constants.z, value, false);
			}
		}

		event NodeEventHandler IDescribed.w
		{
			add
			{
				Subscribe(Constants.B, value, false);
			}
			remove
			{
				Unsubscribe(Constants.B, value, false);
			}
		}

		event NodeEventHandler IDescribed.R
		{
			add
			{
				Subscribe(Constants.l, value, false);
			}
			remove
			{
				Unsubscribe(Constants.l, value, false);
			}
		}

		event NodeEventHandler IDescribed.F
		{
			add
			{
				Subscribe(Constants.o, value, false);
			}
			remove
			{
				Unsubscribe(Constants.o, value, false);
			}
		}

		event NodeEventHandler IDescribed.V
		{
			add
			{
				Subscribe(Constants.ZA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.ZA, value, false);
			}
		}

		event NodeEventHandler IDescribed.f
		{
			add
			{
				Subscribe(Constants.IA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.IA, value, false);
			}
		}

		event NodeEventHandler IDescribed.L
		{
			add
			{
				Subscribe(Constants.OA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.OA, value, false);
			}
		}

		event NodeEventHandler IDescribed.S
		{
			add
			{
				Subscribe(Constants.pA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.pA, value, false);
			}
		}

		event NodeEventHandler IDescribed.a
		{
			add
			{
				Subscribe(Constants.kA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.kA, value, false);
			}
		}

		event NodeEventHandler IDescribed.z
		{
			add
			{
				Subscribe(Constants.mA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.mA, value, false);
			}
		}

		event NodeEventHandler IDescribed.B
		{
			add
			{
				Subscribe(Constants.eA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.eA, value, false);
			}
		}

		event NodeEventHandler IDescribed.l
		{
			add
			{
				Subscribe(Constants.MA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.MA, value, false);
			}
		}

		event NodeEventHandler IDescribed.o
		{
			add
			{
				Subscribe(Constants.tA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.tA, value, false);
			}
		}

		event NodeEventHandler IDescribed.ZA
		{
			add
			{
				Subscribe(Constants.DA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.DA, value, false);
			}
		}

		event NodeEventHandler IDescribed.uA
		{
			add
			{
				Subscribe(Constants.bA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.bA, value, false);
			}
		}

		/// <summary>
		/// The key names here do not follow the event names: CA uses Constants.UA, UA uses
		/// Constants.CA, uA uses Constants.bA and bA uses Constants.uA. When adding or changing an
		/// event, check the key pair in the code rather than relying on the name.
		/// </summary>
		event NodeEventHandler IDescribed.CA
		{
			add
			{
				Subscribe(Constants.UA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.UA, value, false);
			}
		}

		event NodeEventHandler IDescribed.yA
		{
			add
			{
				Subscribe(Constants.yA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.yA, value, false);
			}
		}

		event NodeEventHandler IDescribed.UA
		{
			add
			{
				Subscribe(Constants.CA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.CA, value, false);
			}
		}

		event NodeEventHandler IDescribed.bA
		{
			add
			{
				Subscribe(Constants.uA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.uA, value, false);
			}
		}

		/// <summary>
		/// The IJobNotifier events use the same Subscribe/Unsubscribe pattern with their own keys,
		/// so their handlers share the base dispatcher with the IDescribed events.
		/// </summary>
		event NodeEventHandler IJobNotifier.Z
		{
			add
			{
				Subscribe(Constants.dA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.dA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.u
		{
			add
			{
				Subscribe(Constants.EA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.EA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.C
		{
			add
			{
				Subscribe(Constants.NA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.NA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.y
		{
			add
			{
				Subscribe(Constants.J, value, false);
			}
			remove
			{
				Unsubscribe(Constants.J, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.U
		{
			add
			{
				Subscribe(Constants.n, value, false);
			}
			remove
			{
				Unsubscribe(Constants.n, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.b
		{
			add
			{
				Subscribe(Constants.HA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.HA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.D
		{
			add
			{
				Subscribe(Constants.qA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.qA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.t
		{
			add
			{
				Subscribe(Constants.cA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.cA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.M
		{
			add
			{
				Subscribe(Constants.AA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.AA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.e
		{
			add
			{
				Subscribe(Constants.XA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.XA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.m
		{
			add
			{
				Subscribe(Constants.KA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.KA, value, false);
			}
		}

		event NodeEventHandler IJobNotifier.k
		{
			add
			{
				Subscribe(Constants.PA, value, false);
			}
			remove
			{
				Unsubscribe(Constants.PA, value, false);
			}
		}

		/// <summary>
		/// Builds the child from a context lookup by name with ResolveMode2.None, sets the url on
		/// it, and wraps it in a new Dw labelled with the name. The features and replace arguments
		/// are not used.
		/// </summary>
		IWindow IWindow.Open(string url, string name, string features, string replace)
		{
			Document2 document = new Document2(_context.DSFgZ().UAFgZ(name, ResolveMode2.None));
			((IReadable)((DocumentContext)document).DSFgZ()).Z = url;
			Dw window = new Dw(document);
			window.Label = name;
			return window;
		}

		void IWindow.Close()
		{
			_closed = true;
		}

		/// <summary>
		/// Stop, Focus, Blur, Alert and Print are empty, so calls to them change no state.
		/// </summary>
		void IWindow.Stop()
		{
		}

		void IWindow.Focus()
		{
		}

		void IWindow.Blur()
		{
		}

		void IWindow.Alert(string message)
		{
		}

		bool IWindow.Confirm(string message)
		{
			// Always answers false, whatever the message.
			return false;
		}

		void IWindow.Print()
		{
		}

		int IWindowTimers.SetTimeout(Action<IWindow> handler, int timeout)
		{
			// Returns a handle equal to the hash code of the new cancellation source. The handler
			// runs once after the delay unless it is cancelled first.
			return Request(DelayedInvokeAsync, handler, timeout);
		}

		void IWindowTimers.ClearTimeout(int handle)
		{
			// Timeouts and intervals share one registry, so ClearTimeout and ClearInterval each
			// accept a handle from either kind of timer.
			RemoveRequest(handle);
		}

		void IWindowTimers.ClearInterval(int handle)
		{
			RemoveRequest(handle);
		}

		int IWindowTimers.SetInterval(Action<IWindow> handler, int timeout)
		{
			return Request(LoopAsync, handler, timeout);
		}

		/// <summary>
		/// Waits, then calls the handler with this window through ChangeTracker.Z together with the
		/// context. If the source is cancelled during the wait, Task.Delay throws
		/// TaskCanceledException and the handler does not run. The IsCancellationRequested check
		/// covers a cancel that lands after the delay finishes. Example: timeout 100 waits about
		/// 100 ms before the handler runs. A timeout of -1 waits until cancelled, and other
		/// negative values make Task.Delay throw ArgumentOutOfRangeException.
		/// </summary>
		private async Task DelayedInvokeAsync(Action<IWindow> handler, int timeout, CancellationTokenSource source)
		{
			CancellationToken token = source.Token;
			await Task.Delay(timeout, token).ConfigureAwait(false);
			if (!token.IsCancellationRequested)
			{
				ChangeTracker.Z(_context, delegate
				{
					handler(this);
				});
			}
		}

		/// <summary>
		/// Repeats the delay-then-invoke step until the source is cancelled. Cancelling during a
		/// wait ends the loop through the exception from Task.Delay, and cancelling during a
		/// handler ends it at the next loop check. With interval 50, the handler runs roughly every
		/// 50 ms plus its own run time.
		/// </summary>
		private async Task LoopAsync(Action<IWindow> handler, int timeout, CancellationTokenSource source)
		{
			CancellationToken token = source.Token;
			while (!token.IsCancellationRequested)
			{
				// Forces the loop to return to its caller at the first iteration. Without it, a
				// timeout of 0 would let Task.Delay complete at once, and the loop would run
				// synchronously inside Request and never let it return the handle.
				await Task.Yield();
				await DelayedInvokeAsync(handler, timeout, source).ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		/// <summary>
		/// Shared start path for both timer kinds. The task that start returns is not awaited or
		/// stored, so its exceptions and cancellation are not observed here.
		/// </summary>
		private int Request(Func<Action<IWindow>, int, CancellationTokenSource, Task> start, Action<IWindow> handler, int timeout)
		{
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			// The task starts before the source is registered. With a one-shot timeout of 0,
			// Task.Delay(0) completes at once, so the handler has already run by the time the
			// registration step is reached.
			start(handler, timeout, cancellationTokenSource);
			_context.Z(cancellationTokenSource);
			// Lookup in RemoveRequest compares against this same value, so the handle is only as
			// distinct as the hash codes of the live sources.
			return cancellationTokenSource.GetHashCode();
		}

		private void RemoveRequest(int handle)
		{
			// Linear scan over every source registered in the context, taking the first whose hash
			// code matches the handle. If none matches, nothing happens.
			CancellationTokenSource source = _context.Z<CancellationTokenSource>().Where((CancellationTokenSource item) => item.GetHashCode() == handle).FirstOrDefault();
			// An unknown handle or an already cancelled source is ignored, so clearing twice is
			// harmless. The source is only cancelled and stays registered.
			if (source != null && !source.IsCancellationRequested)
			{
				source.Cancel();
			}
		}

		public void Dispose()
		{
			// Cancels every source the context returns, including already cancelled ones, since
			// Cancel on those has no further effect. This stops all pending timeouts and intervals
			// started by this window.
			foreach (CancellationTokenSource item in _context.Z<CancellationTokenSource>())
			{
				item.Cancel();
			}
		}
	}
	/// <summary>
	/// Value type pairing a name with a version. Its default value has a null name and version 0.
	/// </summary>
	internal struct VersionedName : IColorKey, INode, IEquatable<VersionedName>
	{
		private readonly string _name;

		private readonly int _version;

		public VersionedName(string name, int version)
		{
			_name = name;
			_version = version;
		}

		public string ToKeyString()
		{
			// The key is the name, then a separator string, then the version in decimal. For
			// example, name "font" and version 3 give "font", the separator, then "3". A null name
			// concatenates as empty, leaving just the separator and the version.
			return _name + EmbeddedStrings.GetString(-1352011435) + _version.ToString();
		}

		public string GetName()
		{
			return _name;
		}

		public int GetVersion()
		{
			return _version;
		}

		public bool Equals(VersionedName other)
		{
			// Names are compared with StringUtil.Z first, and versions only when the names match,
			// so a matching name with a different version is unequal.
			if (StringUtil.Z(GetName(), other.GetName()))
			{
				return GetVersion() == other.GetVersion();
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			// Only a boxed VersionedName can be equal. Null and any other type give false.
			if (obj is VersionedName)
			{
				return Equals((VersionedName)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// The hash comes from the key string, so two values with the same name and version
			// produce the same key and therefore the same hash.
			return ToKeyString().GetHashCode();
		}
	}
