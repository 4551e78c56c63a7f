/*
 * Pairs a curve property key with a scope point. Both constructors reject a null key and
 * substitute the default point for a null scope; a default-constructed struct skips these checks
 * and leaves both fields null.
 */
using System;

internal struct LocatorPair {
	private readonly CurveProperties key;
	private readonly CurvePoint scope;

	public LocatorPair(CurveProperties key, CurvePoint scope) {
		if (key == null) throw new ArgumentNullException(StringTable.Get(-1806904686));
		this.key = key;
		this.scope = ( scope ?? CurvePoint.Default() );
	}

	public LocatorPair(string? key, CurvePoint scope) {
		if (key == null) throw new ArgumentNullException(StringTable.Get(-1806904697));
		this.key = CurveProperties.FromName(key);
		this.scope = ( scope ?? CurvePoint.Default() );
	}

	public readonly CurveProperties Key() => this.key;
	public readonly CurvePoint Scope() => this.scope;

	public override string ToString() => string.Format(StringTable.Get(-1806904580), this.Key().ToString(), this.Scope().ToString());
}
