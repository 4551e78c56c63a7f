/*
 * Extension methods that build a new Encoder from the Items() of an existing one, where a service
 * can be present as an instance or as a Func<Host, TService> factory. Each method wraps the
 * resulting sequence in a new ObjectSequence and returns it. AddService and ReplaceFactory first
 * strip every instance and factory of the type through RemoveAll, then add the new one.
 * AddConfigured uses ContainsService and AddFactory to register a transport and optional factories
 * driven by a FilterState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal static class ServiceBinder
{
    /// <summary>
    /// The service is prepended, so it comes before every existing item. A null configuration or
    /// service throws ArgumentNullException.
    /// </summary>
    public static Encoder Add(this Encoder configuration, object service)
    {
        configuration = configuration ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010117));
        service = service ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010130));
        return new ObjectSequence(CollectionExtensions.Prepend<object>(configuration.Items(), service));
    }

    /// <summary>
    /// The service replaces any instance or factory of TService already present. The null check on
    /// configuration happens inside RemoveAll.
    /// </summary>
    public static Encoder AddService<TService>(this Encoder configuration, TService service)
    {
        if (service == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010139));
        }

        return Add(RemoveAll<TService>(configuration), (object)service);
    }

    /// <summary>
    /// As with AddService, every earlier instance and factory of TService is removed before the new
    /// factory is added in front.
    /// </summary>
    public static Encoder ReplaceFactory<TService>(this Encoder configuration, Func<Host, TService> creator)
    {
        creator = creator ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010088));
        return AddFactory<TService>(RemoveAll<TService>(configuration), creator);
    }

    public static Encoder Remove(this Encoder configuration, object service)
    {
        configuration = configuration ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010097));
        service = service ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010110));
        return new ObjectSequence(CollectionExtensions.Append<object>(configuration.Items(), service));
    }

    /// <summary>
    /// The given services are placed ahead of the existing items, keeping their own order.
    /// </summary>
    public static Encoder AddRange(this Encoder configuration, IEnumerable<object> services)
    {
        configuration = configuration ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010055));
        services = services ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010068));
        return new ObjectSequence(Enumerable.Concat<object>(services, configuration.Items()));
    }

    /// <summary>
    /// Except matches items by default equality and also collapses duplicates among the items that
    /// remain.
    /// </summary>
    public static Encoder RemoveRange(this Encoder configuration, IEnumerable<object> services)
    {
        configuration = configuration ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010077));
        services = services ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010026));
        return new ObjectSequence(Enumerable.Except<object>(configuration.Items(), services));
    }

    public static Encoder AddFactory<TService>(this Encoder configuration, Func<Host, TService> creator)
    {
        creator = creator ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010035));
        return Add(configuration, (object)creator);
    }

    /// <summary>
    /// Factories match only by the exact delegate type Func&lt;Host, TService&gt;. Instances and
    /// factories are removed in two passes.
    /// </summary>
    public static Encoder RemoveAll<TService>(this Encoder configuration)
    {
        configuration = configuration ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352010048));
        IEnumerable<object> items = configuration.Items().OfType<TService>().Cast<object>();
        IEnumerable<Func<Host, TService>> creators = configuration.Items().OfType<Func<Host, TService>>();
        return RemoveRange(RemoveRange(configuration, items), creators);
    }

    /// <summary>
    /// The service counts as present if there is either an instance or a factory for it.
    /// </summary>
    public static bool ContainsService<TService>(this Encoder configuration)
    {
        configuration = configuration ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352009993));
        return configuration.Items().OfType<TService>().Any() || configuration.Items().OfType<Func<Host, TService>>().Any();
    }

    public static Encoder AddConfigured(this Encoder configuration, FilterState setup)
    {
        // The factories registered below read Options.GetFilter() only when they are invoked, not
        // when they are added. A null setup becomes a new FilterState.
        OptionsBinding binding = new OptionsBinding();
        binding.Options = setup ?? new FilterState();

        // The transport is added only when no Interceptor instance or factory is present yet.
        if (!ContainsService<Interceptor>(configuration))
        {
            configuration = Add(configuration, new HttpTransport(null, null));
        }

        // Enabled false adds an IFontResolver factory, and Hidden true adds a ContextProvider
        // factory. Because Add prepends, the last factory added ends up first.
        if (!binding.Options.GetEnabled())
        {
            configuration = AddFactory<IFontResolver>(configuration, binding.CreateFirst);
        }

        if (binding.Options.GetHidden())
        {
            configuration = AddFactory<ContextProvider>(configuration, binding.CreateSecond);
        }

        return configuration;
    }

    public static Encoder AddCulture(this Encoder configuration, string name)
    {
        // The CultureInfo constructor throws for a null or unknown culture name before anything is
        // added.
        CultureInfo culture = new CultureInfo(name);
        return AddCulture(configuration, culture);
    }

    public static Encoder AddCulture(this Encoder configuration, CultureInfo culture)
    {
        return Add(configuration, (object)culture);
    }

    /// <summary>
    /// The filter is not checked here. It is wrapped in a DelayedActionHandler and prepended like
    /// any other service.
    /// </summary>
    public static Encoder AddFilter(this Encoder configuration, Predicate<ParsedUri> filter)
    {
        DelayedActionHandler handler = new DelayedActionHandler(filter);
        return Add(configuration, (object)handler);
    }

    public static Encoder AddDefault(this Encoder configuration)
    {
        EncodingResolver resolver = new EncodingResolver();
        return Add(configuration, (object)resolver);
    }

    public static Encoder AddEmpty(this Encoder configuration)
    {
        CookieJar cookies = new CookieJar();
        return Add(configuration, (object)cookies);
    }

    /// <summary>
    /// Holds the FilterState so that the method-group delegates CreateFirst and CreateSecond can
    /// reach it after AddConfigured returns.
    /// </summary>
    private sealed class OptionsBinding
    {
        public FilterState Options;

        internal IFontResolver CreateFirst(Host context)
        {
            return new PageFactory(context, Options.GetFilter());
        }

        internal ContextProvider CreateSecond(Host context)
        {
            return new PageResourceProvider(context, Options.GetFilter());
        }
    }
}
