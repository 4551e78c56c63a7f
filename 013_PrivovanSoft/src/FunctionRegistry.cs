/*
 * Maps names to factories that build F3 handlers for a Zd context. Lookup ignores case. A null,
 * empty or unregistered name falls back to the factory stored under R3.u. Register and Unregister
 * change the same table that Create reads.
 */
using System;
using System.Collections.Generic;

internal sealed class FunctionRegistry : ew
{
  /// <summary>
  /// Several names share one handler type, and each instance is created with its own name; the
  /// case-insensitive comparer makes names that differ only in case the same key.
  /// </summary>
  private readonly Dictionary<string, FunctionRegistry.HandlerFactory> handlers = new Dictionary<string, FunctionRegistry.HandlerFactory>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase)
  {
    {
      R3.u,
      context => new UP(context, R3.u)
    },
    {
      R3.e,
      context => new S3(context, R3.e)
    },
    {
      R3.k,
      context => new tP(context, R3.k)
    },
    {
      R3.t,
      context => new a3(context, R3.t)
    },
    {
      R3.M,
      context => new z3(context, R3.M)
    },
    {
      R3.p,
      context => new bP(context, R3.p)
    },
    {
      R3.m,
      context => new ZP(context, R3.m)
    },
    {
      R3.I,
      context => new uP(context, R3.I)
    },
    {
      R3.O,
      context => new uP(context, R3.O)
    },
    {
      R3.Z,
      context => new V3(context, R3.Z)
    },
    {
      R3.C,
      context => new UP(context, R3.C)
    },
    {
      R3.b,
      context => new B3(context, R3.b)
    },
    {
      R3.y,
      context => new CP(context, R3.y)
    },
    {
      R3.U,
      context => new DP(context, R3.U)
    },
    {
      R3.D,
      context => new CP(context, R3.D)
    },
    {
      R3.d,
      context => new L3(context, R3.d)
    },
    {
      R3.x,
      context => new f3(context, R3.x)
    },
    {
      R3.E,
      context => new f3(context, R3.E)
    },
    {
      R3.v,
      context => new l3(context, R3.v)
    },
    {
      R3.N,
      context => new yP(context, R3.N)
    },
    {
      R3.q,
      context => new V3(context, R3.q)
    },
    {
      R3.H,
      context => new o3(context, R3.H)
    },
    {
      R3.c,
      context => new V3(context, R3.c)
    }
  };

  public FunctionRegistry()
  {
  }

  public void Register(string name, FunctionRegistry.HandlerFactory factory)
  {
    // Dictionary.Add throws ArgumentException when the name, compared without regard to case, is
    // already present.
    this.handlers.Add(name, factory);
  }

  public FunctionRegistry.HandlerFactory Unregister(string name)
  {
    FunctionRegistry.HandlerFactory factory;
    if (this.handlers.TryGetValue(name, out factory))
      this.handlers.Remove(name);
    // Null when the name was not registered.
    return factory;
  }

  protected F3 CreateFallback(Zd context, string name)
  {
    // The name is ignored; if R3.u has been unregistered, the indexer throws KeyNotFoundException.
    return this.handlers[R3.u](context);
  }

  public F3 Create(Zd context, string name)
  {
    FunctionRegistry.HandlerFactory factory;
    if (!string.IsNullOrEmpty(name) && this.handlers.TryGetValue(name, out factory))
      return factory(context);
    return this.CreateFallback(context, name);
  }

  internal delegate F3 HandlerFactory(Zd context);
}
