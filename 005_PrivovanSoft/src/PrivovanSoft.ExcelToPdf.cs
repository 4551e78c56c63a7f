internal sealed partial class MessageRouter : Exporter
{
    private partial class RouteTable : MessageRouter.RouteTableBase
    {
        /// <summary>
        /// Static constructor that fills the two lookup tables of RouteTable: string keys to
        /// RouteHandler delegates, and message types to TypeHandler delegates. The runtime runs it
        /// at most once, before the first access to a static member of RouteTable, and blocks other
        /// threads until it finishes, so the Add calls below never run concurrently with each
        /// other. If any call throws, for example a duplicate key passed to Dictionary.Add, the
        /// exception surfaces as a TypeInitializationException. The runtime then rethrows that
        /// exception on every later use of RouteTable for the rest of the process, so one bad entry
        /// disables the whole table.
        /// </summary>
        static RouteTable()
        {
            // The routeHandlers dictionary is built with the default string comparer, which is
            // ordinal and case-sensitive. A key matches only when a looked-up string equals the
            // decoded key character for character. Each key comes from StringDecoder.Decode
            // applied to an integer id, and the decoding happens once, here, during type
            // initialization. Dictionary.Add throws ArgumentException on a duplicate key and
            // ArgumentNullException on a null key. So every id below must decode to a distinct,
            // non-null string, or the type initializer fails. When adding an entry, pick an id
            // whose decoded text differs from every existing key.
            routeHandlers = new System.Collections.Generic.Dictionary<string, MessageRouter.RouteTable.RouteHandler>();
            // Each entry wraps a static method in a new RouteHandler delegate. Every method named
            // here must therefore match the RouteHandler signature, or the line does not compile.
            // The numeric suffixes on the handler names do not track the decoded keys. They are
            // simply the methods each key dispatches to.
            routeHandlers.Add(StringDecoder.Decode(-1320892999), new MessageRouter.RouteTable.RouteHandler(Handler1));
            routeHandlers.Add(StringDecoder.Decode(-1320893003), new MessageRouter.RouteTable.RouteHandler(Handler2));
            routeHandlers.Add(StringDecoder.Decode(-1320893369), new MessageRouter.RouteTable.RouteHandler(Handler3));
            routeHandlers.Add(StringDecoder.Decode(-1320893353), new MessageRouter.RouteTable.RouteHandler(Handler4));
            routeHandlers.Add(StringDecoder.Decode(-1320893331), new MessageRouter.RouteTable.RouteHandler(Handler5));
            routeHandlers.Add(StringDecoder.Decode(-1320893320), new MessageRouter.RouteTable.RouteHandler(Handler6));
            routeHandlers.Add(StringDecoder.Decode(-1320893432), new MessageRouter.RouteTable.RouteHandler(Handler7));
            routeHandlers.Add(StringDecoder.Decode(-1320893415), new MessageRouter.RouteTable.RouteHandler(Handler8));
            routeHandlers.Add(StringDecoder.Decode(-1320893400), new MessageRouter.RouteTable.RouteHandler(Handler9));
            routeHandlers.Add(StringDecoder.Decode(-1320893377), new MessageRouter.RouteTable.RouteHandler(Handler10));
            routeHandlers.Add(StringDecoder.Decode(-1320893234), new MessageRouter.RouteTable.RouteHandler(Handler11));
            routeHandlers.Add(StringDecoder.Decode(-1320893218), new MessageRouter.RouteTable.RouteHandler(Handler12));
            routeHandlers.Add(StringDecoder.Decode(-1320893208), new MessageRouter.RouteTable.RouteHandler(Handler13));
            routeHandlers.Add(StringDecoder.Decode(-1320893192), new MessageRouter.RouteTable.RouteHandler(Handler14));
            routeHandlers.Add(StringDecoder.Decode(-1320893302), new MessageRouter.RouteTable.RouteHandler(Handler15));
            routeHandlers.Add(StringDecoder.Decode(-1320893308), new MessageRouter.RouteTable.RouteHandler(Handler16));
            routeHandlers.Add(StringDecoder.Decode(-1320893294), new MessageRouter.RouteTable.RouteHandler(Handler17));
            // This line and the next two register three different keys that all dispatch to
            // Handler18. Each line creates its own delegate object, but the three delegates
            // compare equal under Delegate.Equals because they share the same static target
            // method. Changing Handler18 changes the behavior of all three keys at once.
            routeHandlers.Add(StringDecoder.Decode(-1320893272), new MessageRouter.RouteTable.RouteHandler(Handler18));
            routeHandlers.Add(StringDecoder.Decode(-1320893254), new MessageRouter.RouteTable.RouteHandler(Handler18));
            routeHandlers.Add(StringDecoder.Decode(-1320893259), new MessageRouter.RouteTable.RouteHandler(Handler18));
            // Handler19 is registered under three distinct keys here, the same way Handler18 is
            // above. Any change to Handler19 affects the routing of all three keys.
            routeHandlers.Add(StringDecoder.Decode(-1320893628), new MessageRouter.RouteTable.RouteHandler(Handler19));
            routeHandlers.Add(StringDecoder.Decode(-1320893610), new MessageRouter.RouteTable.RouteHandler(Handler19));
            routeHandlers.Add(StringDecoder.Decode(-1320893599), new MessageRouter.RouteTable.RouteHandler(Handler19));
            // Entries from here on mostly give one key per handler and move upward through the
            // handler numbers. Several later blocks go back and register an earlier handler under
            // more keys. Check the handler name on each line rather than assuming one key per
            // method.
            routeHandlers.Add(StringDecoder.Decode(-1320684019), new MessageRouter.RouteTable.RouteHandler(Handler20));
            routeHandlers.Add(StringDecoder.Decode(-1320859808), new MessageRouter.RouteTable.RouteHandler(Handler21));
            routeHandlers.Add(StringDecoder.Decode(-1320893584), new MessageRouter.RouteTable.RouteHandler(Handler22));
            routeHandlers.Add(StringDecoder.Decode(-1320893684), new MessageRouter.RouteTable.RouteHandler(Handler23));
            routeHandlers.Add(StringDecoder.Decode(-1320893666), new MessageRouter.RouteTable.RouteHandler(Handler24));
            routeHandlers.Add(StringDecoder.Decode(-1320893656), new MessageRouter.RouteTable.RouteHandler(Handler25));
            routeHandlers.Add(StringDecoder.Decode(-1320893638), new MessageRouter.RouteTable.RouteHandler(Handler26));
            routeHandlers.Add(StringDecoder.Decode(-1320893647), new MessageRouter.RouteTable.RouteHandler(Handler27));
            routeHandlers.Add(StringDecoder.Decode(-1320708670), new MessageRouter.RouteTable.RouteHandler(Handler28));
            routeHandlers.Add(StringDecoder.Decode(-1320893496), new MessageRouter.RouteTable.RouteHandler(Handler29));
            routeHandlers.Add(StringDecoder.Decode(-1320708656), new MessageRouter.RouteTable.RouteHandler(Handler30));
            routeHandlers.Add(StringDecoder.Decode(-1320799948), new MessageRouter.RouteTable.RouteHandler(Handler31));
            routeHandlers.Add(StringDecoder.Decode(-1320697963), new MessageRouter.RouteTable.RouteHandler(Handler32));
            routeHandlers.Add(StringDecoder.Decode(-1320692991), new MessageRouter.RouteTable.RouteHandler(Handler33));
            routeHandlers.Add(StringDecoder.Decode(-1320893478), new MessageRouter.RouteTable.RouteHandler(Handler34));
            routeHandlers.Add(StringDecoder.Decode(-1320893484), new MessageRouter.RouteTable.RouteHandler(Handler35));
            routeHandlers.Add(StringDecoder.Decode(-1320893469), new MessageRouter.RouteTable.RouteHandler(Handler36));
            routeHandlers.Add(StringDecoder.Decode(-1320893446), new MessageRouter.RouteTable.RouteHandler(Handler37));
            routeHandlers.Add(StringDecoder.Decode(-1320893559), new MessageRouter.RouteTable.RouteHandler(Handler38));
            routeHandlers.Add(StringDecoder.Decode(-1320856526), new MessageRouter.RouteTable.RouteHandler(Handler39));
            routeHandlers.Add(StringDecoder.Decode(-1320893568), new MessageRouter.RouteTable.RouteHandler(Handler40));
            routeHandlers.Add(StringDecoder.Decode(-1320893551), new MessageRouter.RouteTable.RouteHandler(Handler41));
            routeHandlers.Add(StringDecoder.Decode(-1320694944), new MessageRouter.RouteTable.RouteHandler(Handler42));
            routeHandlers.Add(StringDecoder.Decode(-1320893521), new MessageRouter.RouteTable.RouteHandler(Handler43));
            routeHandlers.Add(StringDecoder.Decode(-1320893532), new MessageRouter.RouteTable.RouteHandler(Handler44));
            routeHandlers.Add(StringDecoder.Decode(-1320893514), new MessageRouter.RouteTable.RouteHandler(Handler45));
            routeHandlers.Add(StringDecoder.Decode(-1320688612), new MessageRouter.RouteTable.RouteHandler(Handler46));
            routeHandlers.Add(StringDecoder.Decode(-1320688598), new MessageRouter.RouteTable.RouteHandler(Handler47));
            routeHandlers.Add(StringDecoder.Decode(-1320893886), new MessageRouter.RouteTable.RouteHandler(Handler48));
            routeHandlers.Add(StringDecoder.Decode(-1320893871), new MessageRouter.RouteTable.RouteHandler(Handler49));
            routeHandlers.Add(StringDecoder.Decode(-1320708841), new MessageRouter.RouteTable.RouteHandler(Handler50));
            routeHandlers.Add(StringDecoder.Decode(-1320893841), new MessageRouter.RouteTable.RouteHandler(Handler51));
            routeHandlers.Add(StringDecoder.Decode(-1320893851), new MessageRouter.RouteTable.RouteHandler(Handler52));
            routeHandlers.Add(StringDecoder.Decode(-1320893840), new MessageRouter.RouteTable.RouteHandler(Handler53));
            routeHandlers.Add(StringDecoder.Decode(-1320893950), new MessageRouter.RouteTable.RouteHandler(Handler54));
            routeHandlers.Add(StringDecoder.Decode(-1320893933), new MessageRouter.RouteTable.RouteHandler(Handler55));
            routeHandlers.Add(StringDecoder.Decode(-1320893912), new MessageRouter.RouteTable.RouteHandler(Handler56));
            routeHandlers.Add(StringDecoder.Decode(-1320893894), new MessageRouter.RouteTable.RouteHandler(Handler57));
            routeHandlers.Add(StringDecoder.Decode(-1320893900), new MessageRouter.RouteTable.RouteHandler(Handler58));
            routeHandlers.Add(StringDecoder.Decode(-1320893753), new MessageRouter.RouteTable.RouteHandler(Handler59));
            routeHandlers.Add(StringDecoder.Decode(-1320893732), new MessageRouter.RouteTable.RouteHandler(Handler60));
            routeHandlers.Add(StringDecoder.Decode(-1320893720), new MessageRouter.RouteTable.RouteHandler(Handler61));
            routeHandlers.Add(StringDecoder.Decode(-1320893703), new MessageRouter.RouteTable.RouteHandler(Handler62));
            routeHandlers.Add(StringDecoder.Decode(-1320893815), new MessageRouter.RouteTable.RouteHandler(Handler63));
            routeHandlers.Add(StringDecoder.Decode(-1320893800), new MessageRouter.RouteTable.RouteHandler(Handler64));
            routeHandlers.Add(StringDecoder.Decode(-1320893784), new MessageRouter.RouteTable.RouteHandler(Handler65));
            routeHandlers.Add(StringDecoder.Decode(-1320893761), new MessageRouter.RouteTable.RouteHandler(Handler66));
            routeHandlers.Add(StringDecoder.Decode(-1320893771), new MessageRouter.RouteTable.RouteHandler(Handler67));
            routeHandlers.Add(StringDecoder.Decode(-1320894144), new MessageRouter.RouteTable.RouteHandler(Handler68));
            routeHandlers.Add(StringDecoder.Decode(-1320708725), new MessageRouter.RouteTable.RouteHandler(Handler69));
            routeHandlers.Add(StringDecoder.Decode(-1320894113), new MessageRouter.RouteTable.RouteHandler(Handler70));
            routeHandlers.Add(StringDecoder.Decode(-1320894124), new MessageRouter.RouteTable.RouteHandler(Handler71));
            routeHandlers.Add(StringDecoder.Decode(-1320894111), new MessageRouter.RouteTable.RouteHandler(Handler72));
            routeHandlers.Add(StringDecoder.Decode(-1320894082), new MessageRouter.RouteTable.RouteHandler(Handler73));
            routeHandlers.Add(StringDecoder.Decode(-1320894198), new MessageRouter.RouteTable.RouteHandler(Handler74));
            routeHandlers.Add(StringDecoder.Decode(-1320894202), new MessageRouter.RouteTable.RouteHandler(Handler75));
            routeHandlers.Add(StringDecoder.Decode(-1320894180), new MessageRouter.RouteTable.RouteHandler(Handler76));
            routeHandlers.Add(StringDecoder.Decode(-1320846415), new MessageRouter.RouteTable.RouteHandler(Handler77));
            routeHandlers.Add(StringDecoder.Decode(-1320855311), new MessageRouter.RouteTable.RouteHandler(Handler78));
            routeHandlers.Add(StringDecoder.Decode(-1320695461), new MessageRouter.RouteTable.RouteHandler(Handler79));
            routeHandlers.Add(StringDecoder.Decode(-1320894165), new MessageRouter.RouteTable.RouteHandler(Handler80));
            routeHandlers.Add(StringDecoder.Decode(-1320894169), new MessageRouter.RouteTable.RouteHandler(Handler81));
            routeHandlers.Add(StringDecoder.Decode(-1320894148), new MessageRouter.RouteTable.RouteHandler(Handler82));
            routeHandlers.Add(StringDecoder.Decode(-1320894005), new MessageRouter.RouteTable.RouteHandler(Handler83));
            routeHandlers.Add(StringDecoder.Decode(-1320894014), new MessageRouter.RouteTable.RouteHandler(Handler84));
            routeHandlers.Add(StringDecoder.Decode(-1320893991), new MessageRouter.RouteTable.RouteHandler(Handler85));
            routeHandlers.Add(StringDecoder.Decode(-1320894000), new MessageRouter.RouteTable.RouteHandler(Handler86));
            routeHandlers.Add(StringDecoder.Decode(-1320893969), new MessageRouter.RouteTable.RouteHandler(Handler87));
            routeHandlers.Add(StringDecoder.Decode(-1320893959), new MessageRouter.RouteTable.RouteHandler(Handler88));
            routeHandlers.Add(StringDecoder.Decode(-1320893963), new MessageRouter.RouteTable.RouteHandler(Handler89));
            routeHandlers.Add(StringDecoder.Decode(-1320894079), new MessageRouter.RouteTable.RouteHandler(Handler90));
            routeHandlers.Add(StringDecoder.Decode(-1320894050), new MessageRouter.RouteTable.RouteHandler(Handler91));
            routeHandlers.Add(StringDecoder.Decode(-1320894038), new MessageRouter.RouteTable.RouteHandler(Handler92));
            routeHandlers.Add(StringDecoder.Decode(-1320708827), new MessageRouter.RouteTable.RouteHandler(Handler93));
            routeHandlers.Add(StringDecoder.Decode(-1320857344), new MessageRouter.RouteTable.RouteHandler(Handler94));
            routeHandlers.Add(StringDecoder.Decode(-1320894047), new MessageRouter.RouteTable.RouteHandler(Handler95));
            routeHandlers.Add(StringDecoder.Decode(-1320894024), new MessageRouter.RouteTable.RouteHandler(Handler96));
            routeHandlers.Add(StringDecoder.Decode(-1320683990), new MessageRouter.RouteTable.RouteHandler(Handler97));
            routeHandlers.Add(StringDecoder.Decode(-1320894026), new MessageRouter.RouteTable.RouteHandler(Handler98));
            routeHandlers.Add(StringDecoder.Decode(-1320894399), new MessageRouter.RouteTable.RouteHandler(Handler99));
            routeHandlers.Add(StringDecoder.Decode(-1320894383), new MessageRouter.RouteTable.RouteHandler(Handler100));
            routeHandlers.Add(StringDecoder.Decode(-1320894341), new MessageRouter.RouteTable.RouteHandler(Handler101));
            routeHandlers.Add(StringDecoder.Decode(-1320894456), new MessageRouter.RouteTable.RouteHandler(Handler102));
            routeHandlers.Add(StringDecoder.Decode(-1320894437), new MessageRouter.RouteTable.RouteHandler(Handler103));
            routeHandlers.Add(StringDecoder.Decode(-1320894442), new MessageRouter.RouteTable.RouteHandler(Handler104));
            routeHandlers.Add(StringDecoder.Decode(-1320894431), new MessageRouter.RouteTable.RouteHandler(Handler105));
            routeHandlers.Add(StringDecoder.Decode(-1320894408), new MessageRouter.RouteTable.RouteHandler(Handler106));
            routeHandlers.Add(StringDecoder.Decode(-1320894409), new MessageRouter.RouteTable.RouteHandler(Handler107));
            routeHandlers.Add(StringDecoder.Decode(-1320894270), new MessageRouter.RouteTable.RouteHandler(Handler108));
            routeHandlers.Add(StringDecoder.Decode(-1320894243), new MessageRouter.RouteTable.RouteHandler(Handler109));
            routeHandlers.Add(StringDecoder.Decode(-1320894227), new MessageRouter.RouteTable.RouteHandler(Handler110));
            routeHandlers.Add(StringDecoder.Decode(-1320894221), new MessageRouter.RouteTable.RouteHandler(Handler111));
            routeHandlers.Add(StringDecoder.Decode(-1320894327), new MessageRouter.RouteTable.RouteHandler(Handler112));
            routeHandlers.Add(StringDecoder.Decode(-1320894329), new MessageRouter.RouteTable.RouteHandler(Handler113));
            routeHandlers.Add(StringDecoder.Decode(-1320851526), new MessageRouter.RouteTable.RouteHandler(Handler114));
            routeHandlers.Add(StringDecoder.Decode(-1320894317), new MessageRouter.RouteTable.RouteHandler(Handler115));
            routeHandlers.Add(StringDecoder.Decode(-1320894289), new MessageRouter.RouteTable.RouteHandler(Handler116));
            routeHandlers.Add(StringDecoder.Decode(-1320894278), new MessageRouter.RouteTable.RouteHandler(Handler117));
            routeHandlers.Add(StringDecoder.Decode(-1320894283), new MessageRouter.RouteTable.RouteHandler(Handler118));
            routeHandlers.Add(StringDecoder.Decode(-1320890558), new MessageRouter.RouteTable.RouteHandler(Handler119));
            routeHandlers.Add(StringDecoder.Decode(-1320890535), new MessageRouter.RouteTable.RouteHandler(Handler120));
            routeHandlers.Add(StringDecoder.Decode(-1320890519), new MessageRouter.RouteTable.RouteHandler(Handler121));
            routeHandlers.Add(StringDecoder.Decode(-1320890502), new MessageRouter.RouteTable.RouteHandler(Handler122));
            routeHandlers.Add(StringDecoder.Decode(-1320890615), new MessageRouter.RouteTable.RouteHandler(Handler123));
            routeHandlers.Add(StringDecoder.Decode(-1320890593), new MessageRouter.RouteTable.RouteHandler(Handler124));
            routeHandlers.Add(StringDecoder.Decode(-1320890577), new MessageRouter.RouteTable.RouteHandler(Handler125));
            routeHandlers.Add(StringDecoder.Decode(-1320890561), new MessageRouter.RouteTable.RouteHandler(Handler126));
            routeHandlers.Add(StringDecoder.Decode(-1320890417), new MessageRouter.RouteTable.RouteHandler(Handler127));
            routeHandlers.Add(StringDecoder.Decode(-1320890401), new MessageRouter.RouteTable.RouteHandler(Handler128));
            routeHandlers.Add(StringDecoder.Decode(-1320890385), new MessageRouter.RouteTable.RouteHandler(Handler129));
            routeHandlers.Add(StringDecoder.Decode(-1320890369), new MessageRouter.RouteTable.RouteHandler(Handler130));
            routeHandlers.Add(StringDecoder.Decode(-1320890481), new MessageRouter.RouteTable.RouteHandler(Handler131));
            routeHandlers.Add(StringDecoder.Decode(-1320890492), new MessageRouter.RouteTable.RouteHandler(Handler132));
            routeHandlers.Add(StringDecoder.Decode(-1320890479), new MessageRouter.RouteTable.RouteHandler(Handler133));
            routeHandlers.Add(StringDecoder.Decode(-1320890451), new MessageRouter.RouteTable.RouteHandler(Handler134));
            routeHandlers.Add(StringDecoder.Decode(-1320890438), new MessageRouter.RouteTable.RouteHandler(Handler135));
            routeHandlers.Add(StringDecoder.Decode(-1320890442), new MessageRouter.RouteTable.RouteHandler(Handler136));
            routeHandlers.Add(StringDecoder.Decode(-1320890813), new MessageRouter.RouteTable.RouteHandler(Handler137));
            routeHandlers.Add(StringDecoder.Decode(-1320890787), new MessageRouter.RouteTable.RouteHandler(Handler138));
            routeHandlers.Add(StringDecoder.Decode(-1320890775), new MessageRouter.RouteTable.RouteHandler(Handler139));
            routeHandlers.Add(StringDecoder.Decode(-1320890779), new MessageRouter.RouteTable.RouteHandler(Handler140));
            routeHandlers.Add(StringDecoder.Decode(-1320890767), new MessageRouter.RouteTable.RouteHandler(Handler141));
            routeHandlers.Add(StringDecoder.Decode(-1320890867), new MessageRouter.RouteTable.RouteHandler(Handler142));
            routeHandlers.Add(StringDecoder.Decode(-1320890855), new MessageRouter.RouteTable.RouteHandler(Handler143));
            routeHandlers.Add(StringDecoder.Decode(-1320890859), new MessageRouter.RouteTable.RouteHandler(Handler144));
            routeHandlers.Add(StringDecoder.Decode(-1320890846), new MessageRouter.RouteTable.RouteHandler(Handler145));
            routeHandlers.Add(StringDecoder.Decode(-1320890819), new MessageRouter.RouteTable.RouteHandler(Handler146));
            routeHandlers.Add(StringDecoder.Decode(-1320890678), new MessageRouter.RouteTable.RouteHandler(Handler147));
            routeHandlers.Add(StringDecoder.Decode(-1320890684), new MessageRouter.RouteTable.RouteHandler(Handler148));
            routeHandlers.Add(StringDecoder.Decode(-1320890672), new MessageRouter.RouteTable.RouteHandler(Handler149));
            routeHandlers.Add(StringDecoder.Decode(-1320890644), new MessageRouter.RouteTable.RouteHandler(Handler150));
            routeHandlers.Add(StringDecoder.Decode(-1320890632), new MessageRouter.RouteTable.RouteHandler(Handler151));
            routeHandlers.Add(StringDecoder.Decode(-1320890741), new MessageRouter.RouteTable.RouteHandler(Handler152));
            routeHandlers.Add(StringDecoder.Decode(-1320890747), new MessageRouter.RouteTable.RouteHandler(Handler153));
            routeHandlers.Add(StringDecoder.Decode(-1320890730), new MessageRouter.RouteTable.RouteHandler(Handler154));
            routeHandlers.Add(StringDecoder.Decode(-1320890713), new MessageRouter.RouteTable.RouteHandler(Handler155));
            routeHandlers.Add(StringDecoder.Decode(-1320890697), new MessageRouter.RouteTable.RouteHandler(Handler156));
            routeHandlers.Add(StringDecoder.Decode(-1320891072), new MessageRouter.RouteTable.RouteHandler(Handler157));
            routeHandlers.Add(StringDecoder.Decode(-1320891044), new MessageRouter.RouteTable.RouteHandler(Handler158));
            routeHandlers.Add(StringDecoder.Decode(-1320891032), new MessageRouter.RouteTable.RouteHandler(Handler159));
            routeHandlers.Add(StringDecoder.Decode(-1320891013), new MessageRouter.RouteTable.RouteHandler(Handler160));
            // Handler161 through Handler170 are first registered on this line and the nine after
            // it. Eight of them, Handler161 to Handler168, get a second key a few lines below.
            routeHandlers.Add(StringDecoder.Decode(-1320891018), new MessageRouter.RouteTable.RouteHandler(Handler161));
            routeHandlers.Add(StringDecoder.Decode(-1320891136), new MessageRouter.RouteTable.RouteHandler(Handler162));
            routeHandlers.Add(StringDecoder.Decode(-1320891118), new MessageRouter.RouteTable.RouteHandler(Handler163));
            routeHandlers.Add(StringDecoder.Decode(-1320891092), new MessageRouter.RouteTable.RouteHandler(Handler164));
            routeHandlers.Add(StringDecoder.Decode(-1320891074), new MessageRouter.RouteTable.RouteHandler(Handler165));
            routeHandlers.Add(StringDecoder.Decode(-1320890935), new MessageRouter.RouteTable.RouteHandler(Handler166));
            routeHandlers.Add(StringDecoder.Decode(-1320890940), new MessageRouter.RouteTable.RouteHandler(Handler167));
            routeHandlers.Add(StringDecoder.Decode(-1320890921), new MessageRouter.RouteTable.RouteHandler(Handler168));
            routeHandlers.Add(StringDecoder.Decode(-1320890910), new MessageRouter.RouteTable.RouteHandler(Handler169));
            routeHandlers.Add(StringDecoder.Decode(-1320890884), new MessageRouter.RouteTable.RouteHandler(Handler170));
            // This line and the seven after it register Handler161 to Handler168 again, each under
            // a new key. Each of those eight methods is therefore reachable through two keys: one
            // from the block starting above, one from this block. Removing a handler method means
            // removing both of its registrations.
            routeHandlers.Add(StringDecoder.Decode(-1320891005), new MessageRouter.RouteTable.RouteHandler(Handler161));
            routeHandlers.Add(StringDecoder.Decode(-1320890992), new MessageRouter.RouteTable.RouteHandler(Handler162));
            routeHandlers.Add(StringDecoder.Decode(-1320890971), new MessageRouter.RouteTable.RouteHandler(Handler163));
            routeHandlers.Add(StringDecoder.Decode(-1320891318), new MessageRouter.RouteTable.RouteHandler(Handler164));
            routeHandlers.Add(StringDecoder.Decode(-1320891297), new MessageRouter.RouteTable.RouteHandler(Handler165));
            routeHandlers.Add(StringDecoder.Decode(-1320891283), new MessageRouter.RouteTable.RouteHandler(Handler166));
            routeHandlers.Add(StringDecoder.Decode(-1320891277), new MessageRouter.RouteTable.RouteHandler(Handler167));
            routeHandlers.Add(StringDecoder.Decode(-1320891391), new MessageRouter.RouteTable.RouteHandler(Handler168));
            // Handler171 appears only on this line. It sits between the repeated block above and
            // the two-key Handler172 pair below.
            routeHandlers.Add(StringDecoder.Decode(-1320891369), new MessageRouter.RouteTable.RouteHandler(Handler171));
            // This line and the next both dispatch to Handler172, so two different keys share one
            // method.
            routeHandlers.Add(StringDecoder.Decode(-1320891359), new MessageRouter.RouteTable.RouteHandler(Handler172));
            routeHandlers.Add(StringDecoder.Decode(-1320891341), new MessageRouter.RouteTable.RouteHandler(Handler172));
            routeHandlers.Add(StringDecoder.Decode(-1320891199), new MessageRouter.RouteTable.RouteHandler(Handler173));
            routeHandlers.Add(StringDecoder.Decode(-1320891184), new MessageRouter.RouteTable.RouteHandler(Handler174));
            routeHandlers.Add(StringDecoder.Decode(-1320891162), new MessageRouter.RouteTable.RouteHandler(Handler175));
            // Handler176, Handler177 and Handler178 are registered on this line and the next two.
            // They are registered again, in the same order, two lines further down, so each of the
            // three methods ends up with two keys.
            routeHandlers.Add(StringDecoder.Decode(-1320891146), new MessageRouter.RouteTable.RouteHandler(Handler176));
            routeHandlers.Add(StringDecoder.Decode(-1320891258), new MessageRouter.RouteTable.RouteHandler(Handler177));
            routeHandlers.Add(StringDecoder.Decode(-1320891242), new MessageRouter.RouteTable.RouteHandler(Handler178));
            // This is the second registration of Handler176. It is followed by second
            // registrations of Handler177 and Handler178, which reuse the methods added just above
            // under new keys.
            routeHandlers.Add(StringDecoder.Decode(-1320891226), new MessageRouter.RouteTable.RouteHandler(Handler176));
            routeHandlers.Add(StringDecoder.Decode(-1320891210), new MessageRouter.RouteTable.RouteHandler(Handler177));
            routeHandlers.Add(StringDecoder.Decode(-1320891578), new MessageRouter.RouteTable.RouteHandler(Handler178));
            routeHandlers.Add(StringDecoder.Decode(-1320891562), new MessageRouter.RouteTable.RouteHandler(Handler179));
            routeHandlers.Add(StringDecoder.Decode(-1320891545), new MessageRouter.RouteTable.RouteHandler(Handler180));
            routeHandlers.Add(StringDecoder.Decode(-1320891536), new MessageRouter.RouteTable.RouteHandler(Handler181));
            // This line and the next both dispatch to Handler182, so two keys share one method.
            routeHandlers.Add(StringDecoder.Decode(-1320891647), new MessageRouter.RouteTable.RouteHandler(Handler182));
            routeHandlers.Add(StringDecoder.Decode(-1320891630), new MessageRouter.RouteTable.RouteHandler(Handler182));
            routeHandlers.Add(StringDecoder.Decode(-1320891613), new MessageRouter.RouteTable.RouteHandler(Handler183));
            routeHandlers.Add(StringDecoder.Decode(-1320891598), new MessageRouter.RouteTable.RouteHandler(Handler184));
            routeHandlers.Add(StringDecoder.Decode(-1320891453), new MessageRouter.RouteTable.RouteHandler(Handler185));
            routeHandlers.Add(StringDecoder.Decode(-1320891425), new MessageRouter.RouteTable.RouteHandler(Handler186));
            routeHandlers.Add(StringDecoder.Decode(-1320891414), new MessageRouter.RouteTable.RouteHandler(Handler187));
            routeHandlers.Add(StringDecoder.Decode(-1320891419), new MessageRouter.RouteTable.RouteHandler(Handler188));
            routeHandlers.Add(StringDecoder.Decode(-1320891404), new MessageRouter.RouteTable.RouteHandler(Handler189));
            routeHandlers.Add(StringDecoder.Decode(-1320891515), new MessageRouter.RouteTable.RouteHandler(Handler190));
            routeHandlers.Add(StringDecoder.Decode(-1320891502), new MessageRouter.RouteTable.RouteHandler(Handler191));
            routeHandlers.Add(StringDecoder.Decode(-1320891476), new MessageRouter.RouteTable.RouteHandler(Handler192));
            routeHandlers.Add(StringDecoder.Decode(-1320891457), new MessageRouter.RouteTable.RouteHandler(Handler193));
            routeHandlers.Add(StringDecoder.Decode(-1320891829), new MessageRouter.RouteTable.RouteHandler(Handler194));
            routeHandlers.Add(StringDecoder.Decode(-1320891836), new MessageRouter.RouteTable.RouteHandler(Handler195));
            routeHandlers.Add(StringDecoder.Decode(-1320891819), new MessageRouter.RouteTable.RouteHandler(Handler196));
            routeHandlers.Add(StringDecoder.Decode(-1320891802), new MessageRouter.RouteTable.RouteHandler(Handler197));
            routeHandlers.Add(StringDecoder.Decode(-1320891785), new MessageRouter.RouteTable.RouteHandler(Handler198));
            routeHandlers.Add(StringDecoder.Decode(-1320891903), new MessageRouter.RouteTable.RouteHandler(Handler199));
            routeHandlers.Add(StringDecoder.Decode(-1320891885), new MessageRouter.RouteTable.RouteHandler(Handler200));
            routeHandlers.Add(StringDecoder.Decode(-1320891859), new MessageRouter.RouteTable.RouteHandler(Handler201));
            routeHandlers.Add(StringDecoder.Decode(-1320891841), new MessageRouter.RouteTable.RouteHandler(Handler202));
            routeHandlers.Add(StringDecoder.Decode(-1320891702), new MessageRouter.RouteTable.RouteHandler(Handler203));
            routeHandlers.Add(StringDecoder.Decode(-1320891707), new MessageRouter.RouteTable.RouteHandler(Handler204));
            routeHandlers.Add(StringDecoder.Decode(-1320891696), new MessageRouter.RouteTable.RouteHandler(Handler205));
            routeHandlers.Add(StringDecoder.Decode(-1320891677), new MessageRouter.RouteTable.RouteHandler(Handler206));
            routeHandlers.Add(StringDecoder.Decode(-1320891651), new MessageRouter.RouteTable.RouteHandler(Handler207));
            routeHandlers.Add(StringDecoder.Decode(-1320891761), new MessageRouter.RouteTable.RouteHandler(Handler208));
            routeHandlers.Add(StringDecoder.Decode(-1320891751), new MessageRouter.RouteTable.RouteHandler(Handler209));
            routeHandlers.Add(StringDecoder.Decode(-1320891733), new MessageRouter.RouteTable.RouteHandler(Handler210));
            routeHandlers.Add(StringDecoder.Decode(-1320891717), new MessageRouter.RouteTable.RouteHandler(Handler211));
            routeHandlers.Add(StringDecoder.Decode(-1320892085), new MessageRouter.RouteTable.RouteHandler(Handler212));
            routeHandlers.Add(StringDecoder.Decode(-1320892071), new MessageRouter.RouteTable.RouteHandler(Handler213));
            routeHandlers.Add(StringDecoder.Decode(-1320892056), new MessageRouter.RouteTable.RouteHandler(Handler214));
            routeHandlers.Add(StringDecoder.Decode(-1320892034), new MessageRouter.RouteTable.RouteHandler(Handler215));
            routeHandlers.Add(StringDecoder.Decode(-1320892147), new MessageRouter.RouteTable.RouteHandler(Handler216));
            routeHandlers.Add(StringDecoder.Decode(-1320892144), new MessageRouter.RouteTable.RouteHandler(Handler217));
            routeHandlers.Add(StringDecoder.Decode(-1320892102), new MessageRouter.RouteTable.RouteHandler(Handler218));
            routeHandlers.Add(StringDecoder.Decode(-1320891955), new MessageRouter.RouteTable.RouteHandler(Handler219));
            routeHandlers.Add(StringDecoder.Decode(-1320891945), new MessageRouter.RouteTable.RouteHandler(Handler220));
            routeHandlers.Add(StringDecoder.Decode(-1320891929), new MessageRouter.RouteTable.RouteHandler(Handler221));
            routeHandlers.Add(StringDecoder.Decode(-1320891913), new MessageRouter.RouteTable.RouteHandler(Handler222));
            routeHandlers.Add(StringDecoder.Decode(-1320892025), new MessageRouter.RouteTable.RouteHandler(Handler223));
            routeHandlers.Add(StringDecoder.Decode(-1320892009), new MessageRouter.RouteTable.RouteHandler(Handler224));
            routeHandlers.Add(StringDecoder.Decode(-1320891986), new MessageRouter.RouteTable.RouteHandler(Handler225));
            routeHandlers.Add(StringDecoder.Decode(-1320891975), new MessageRouter.RouteTable.RouteHandler(Handler226));
            routeHandlers.Add(StringDecoder.Decode(-1320892344), new MessageRouter.RouteTable.RouteHandler(Handler227));
            routeHandlers.Add(StringDecoder.Decode(-1320892323), new MessageRouter.RouteTable.RouteHandler(Handler228));
            routeHandlers.Add(StringDecoder.Decode(-1320892319), new MessageRouter.RouteTable.RouteHandler(Handler229));
            routeHandlers.Add(StringDecoder.Decode(-1320892297), new MessageRouter.RouteTable.RouteHandler(Handler230));
            routeHandlers.Add(StringDecoder.Decode(-1320892390), new MessageRouter.RouteTable.RouteHandler(Handler231));
            routeHandlers.Add(StringDecoder.Decode(-1320892395), new MessageRouter.RouteTable.RouteHandler(Handler232));
            routeHandlers.Add(StringDecoder.Decode(-1320892384), new MessageRouter.RouteTable.RouteHandler(Handler233));
            routeHandlers.Add(StringDecoder.Decode(-1320892356), new MessageRouter.RouteTable.RouteHandler(Handler234));
            routeHandlers.Add(StringDecoder.Decode(-1320892211), new MessageRouter.RouteTable.RouteHandler(Handler235));
            routeHandlers.Add(StringDecoder.Decode(-1320892199), new MessageRouter.RouteTable.RouteHandler(Handler236));
            routeHandlers.Add(StringDecoder.Decode(-1320892204), new MessageRouter.RouteTable.RouteHandler(Handler237));
            routeHandlers.Add(StringDecoder.Decode(-1320892185), new MessageRouter.RouteTable.RouteHandler(Handler238));
            routeHandlers.Add(StringDecoder.Decode(-1320892174), new MessageRouter.RouteTable.RouteHandler(Handler239));
            routeHandlers.Add(StringDecoder.Decode(-1320892275), new MessageRouter.RouteTable.RouteHandler(Handler240));
            routeHandlers.Add(StringDecoder.Decode(-1320892264), new MessageRouter.RouteTable.RouteHandler(Handler241));
            routeHandlers.Add(StringDecoder.Decode(-1320892245), new MessageRouter.RouteTable.RouteHandler(Handler242));
            routeHandlers.Add(StringDecoder.Decode(-1320892251), new MessageRouter.RouteTable.RouteHandler(Handler243));
            routeHandlers.Add(StringDecoder.Decode(-1320892239), new MessageRouter.RouteTable.RouteHandler(Handler244));
            routeHandlers.Add(StringDecoder.Decode(-1320896702), new MessageRouter.RouteTable.RouteHandler(Handler245));
            routeHandlers.Add(StringDecoder.Decode(-1320896674), new MessageRouter.RouteTable.RouteHandler(Handler246));
            routeHandlers.Add(StringDecoder.Decode(-1320896663), new MessageRouter.RouteTable.RouteHandler(Handler247));
            routeHandlers.Add(StringDecoder.Decode(-1320896668), new MessageRouter.RouteTable.RouteHandler(Handler248));
            routeHandlers.Add(StringDecoder.Decode(-1320896650), new MessageRouter.RouteTable.RouteHandler(Handler249));
            routeHandlers.Add(StringDecoder.Decode(-1320896768), new MessageRouter.RouteTable.RouteHandler(Handler250));
            routeHandlers.Add(StringDecoder.Decode(-1320896751), new MessageRouter.RouteTable.RouteHandler(Handler251));
            routeHandlers.Add(StringDecoder.Decode(-1320896724), new MessageRouter.RouteTable.RouteHandler(Handler252));
            routeHandlers.Add(StringDecoder.Decode(-1320896711), new MessageRouter.RouteTable.RouteHandler(Handler253));
            routeHandlers.Add(StringDecoder.Decode(-1320896714), new MessageRouter.RouteTable.RouteHandler(Handler254));
            routeHandlers.Add(StringDecoder.Decode(-1320896573), new MessageRouter.RouteTable.RouteHandler(Handler255));
            routeHandlers.Add(StringDecoder.Decode(-1320896557), new MessageRouter.RouteTable.RouteHandler(Handler256));
            routeHandlers.Add(StringDecoder.Decode(-1320896531), new MessageRouter.RouteTable.RouteHandler(Handler257));
            routeHandlers.Add(StringDecoder.Decode(-1320896526), new MessageRouter.RouteTable.RouteHandler(Handler258));
            routeHandlers.Add(StringDecoder.Decode(-1320896633), new MessageRouter.RouteTable.RouteHandler(Handler259));
            routeHandlers.Add(StringDecoder.Decode(-1320896620), new MessageRouter.RouteTable.RouteHandler(Handler260));
            routeHandlers.Add(StringDecoder.Decode(-1320896583), new MessageRouter.RouteTable.RouteHandler(Handler261));
            routeHandlers.Add(StringDecoder.Decode(-1320896948), new MessageRouter.RouteTable.RouteHandler(Handler262));
            routeHandlers.Add(StringDecoder.Decode(-1320896937), new MessageRouter.RouteTable.RouteHandler(Handler263));
            routeHandlers.Add(StringDecoder.Decode(-1320896927), new MessageRouter.RouteTable.RouteHandler(Handler264));
            routeHandlers.Add(StringDecoder.Decode(-1320896909), new MessageRouter.RouteTable.RouteHandler(Handler265));
            routeHandlers.Add(StringDecoder.Decode(-1320897009), new MessageRouter.RouteTable.RouteHandler(Handler266));
            routeHandlers.Add(StringDecoder.Decode(-1320896998), new MessageRouter.RouteTable.RouteHandler(Handler267));
            routeHandlers.Add(StringDecoder.Decode(-1320897003), new MessageRouter.RouteTable.RouteHandler(Handler268));
            routeHandlers.Add(StringDecoder.Decode(-1320896985), new MessageRouter.RouteTable.RouteHandler(Handler269));
            routeHandlers.Add(StringDecoder.Decode(-1320896976), new MessageRouter.RouteTable.RouteHandler(Handler270));
            routeHandlers.Add(StringDecoder.Decode(-1320896825), new MessageRouter.RouteTable.RouteHandler(Handler271));
            routeHandlers.Add(StringDecoder.Decode(-1320896809), new MessageRouter.RouteTable.RouteHandler(Handler272));
            routeHandlers.Add(StringDecoder.Decode(-1320896795), new MessageRouter.RouteTable.RouteHandler(Handler273));
            routeHandlers.Add(StringDecoder.Decode(-1320896780), new MessageRouter.RouteTable.RouteHandler(Handler274));
            routeHandlers.Add(StringDecoder.Decode(-1320896865), new MessageRouter.RouteTable.RouteHandler(Handler275));
            routeHandlers.Add(StringDecoder.Decode(-1320896849), new MessageRouter.RouteTable.RouteHandler(Handler276));
            routeHandlers.Add(StringDecoder.Decode(-1320896840), new MessageRouter.RouteTable.RouteHandler(Handler277));
            routeHandlers.Add(StringDecoder.Decode(-1320897201), new MessageRouter.RouteTable.RouteHandler(Handler278));
            routeHandlers.Add(StringDecoder.Decode(-1320897186), new MessageRouter.RouteTable.RouteHandler(Handler279));
            routeHandlers.Add(StringDecoder.Decode(-1320897171), new MessageRouter.RouteTable.RouteHandler(Handler280));
            routeHandlers.Add(StringDecoder.Decode(-1320897156), new MessageRouter.RouteTable.RouteHandler(Handler281));
            routeHandlers.Add(StringDecoder.Decode(-1320897279), new MessageRouter.RouteTable.RouteHandler(Handler282));
            routeHandlers.Add(StringDecoder.Decode(-1320897264), new MessageRouter.RouteTable.RouteHandler(Handler283));
            routeHandlers.Add(StringDecoder.Decode(-1320897241), new MessageRouter.RouteTable.RouteHandler(Handler284));
            routeHandlers.Add(StringDecoder.Decode(-1320897228), new MessageRouter.RouteTable.RouteHandler(Handler285));
            routeHandlers.Add(StringDecoder.Decode(-1320897061), new MessageRouter.RouteTable.RouteHandler(Handler286));
            routeHandlers.Add(StringDecoder.Decode(-1320897046), new MessageRouter.RouteTable.RouteHandler(Handler287));
            routeHandlers.Add(StringDecoder.Decode(-1320897025), new MessageRouter.RouteTable.RouteHandler(Handler288));
            routeHandlers.Add(StringDecoder.Decode(-1320897144), new MessageRouter.RouteTable.RouteHandler(Handler289));
            routeHandlers.Add(StringDecoder.Decode(-1320897121), new MessageRouter.RouteTable.RouteHandler(Handler290));
            routeHandlers.Add(StringDecoder.Decode(-1320897106), new MessageRouter.RouteTable.RouteHandler(Handler291));
            routeHandlers.Add(StringDecoder.Decode(-1320897092), new MessageRouter.RouteTable.RouteHandler(Handler292));
            routeHandlers.Add(StringDecoder.Decode(-1320897457), new MessageRouter.RouteTable.RouteHandler(Handler293));
            routeHandlers.Add(StringDecoder.Decode(-1320897445), new MessageRouter.RouteTable.RouteHandler(Handler294));
            routeHandlers.Add(StringDecoder.Decode(-1320897456), new MessageRouter.RouteTable.RouteHandler(Handler295));
            routeHandlers.Add(StringDecoder.Decode(-1320897437), new MessageRouter.RouteTable.RouteHandler(Handler296));
            routeHandlers.Add(StringDecoder.Decode(-1320897411), new MessageRouter.RouteTable.RouteHandler(Handler297));
            routeHandlers.Add(StringDecoder.Decode(-1320897521), new MessageRouter.RouteTable.RouteHandler(Handler298));
            routeHandlers.Add(StringDecoder.Decode(-1320897511), new MessageRouter.RouteTable.RouteHandler(Handler299));
            routeHandlers.Add(StringDecoder.Decode(-1320897493), new MessageRouter.RouteTable.RouteHandler(Handler300));
            routeHandlers.Add(StringDecoder.Decode(-1320897499), new MessageRouter.RouteTable.RouteHandler(Handler301));
            routeHandlers.Add(StringDecoder.Decode(-1320897481), new MessageRouter.RouteTable.RouteHandler(Handler302));
            routeHandlers.Add(StringDecoder.Decode(-1320897341), new MessageRouter.RouteTable.RouteHandler(Handler303));
            routeHandlers.Add(StringDecoder.Decode(-1320897313), new MessageRouter.RouteTable.RouteHandler(Handler304));
            routeHandlers.Add(StringDecoder.Decode(-1320897301), new MessageRouter.RouteTable.RouteHandler(Handler305));
            routeHandlers.Add(StringDecoder.Decode(-1320897305), new MessageRouter.RouteTable.RouteHandler(Handler306));
            // Handler307 through Handler312 are registered on this line and the next five. All six
            // are registered again, in the same order, starting six lines below.
            routeHandlers.Add(StringDecoder.Decode(-1320897295), new MessageRouter.RouteTable.RouteHandler(Handler307));
            routeHandlers.Add(StringDecoder.Decode(-1320897405), new MessageRouter.RouteTable.RouteHandler(Handler308));
            routeHandlers.Add(StringDecoder.Decode(-1320897379), new MessageRouter.RouteTable.RouteHandler(Handler309));
            routeHandlers.Add(StringDecoder.Decode(-1320897361), new MessageRouter.RouteTable.RouteHandler(Handler310));
            routeHandlers.Add(StringDecoder.Decode(-1320897351), new MessageRouter.RouteTable.RouteHandler(Handler311));
            routeHandlers.Add(StringDecoder.Decode(-1320897356), new MessageRouter.RouteTable.RouteHandler(Handler312));
            // This line and the five after it repeat Handler307 to Handler312 under new keys. Each
            // of those six methods is reached by two keys. Handler313 and later handlers resume
            // single registration.
            routeHandlers.Add(StringDecoder.Decode(-1320897721), new MessageRouter.RouteTable.RouteHandler(Handler307));
            routeHandlers.Add(StringDecoder.Decode(-1320897711), new MessageRouter.RouteTable.RouteHandler(Handler308));
            routeHandlers.Add(StringDecoder.Decode(-1320897693), new MessageRouter.RouteTable.RouteHandler(Handler309));
            routeHandlers.Add(StringDecoder.Decode(-1320897667), new MessageRouter.RouteTable.RouteHandler(Handler310));
            routeHandlers.Add(StringDecoder.Decode(-1320897777), new MessageRouter.RouteTable.RouteHandler(Handler311));
            routeHandlers.Add(StringDecoder.Decode(-1320897761), new MessageRouter.RouteTable.RouteHandler(Handler312));
            routeHandlers.Add(StringDecoder.Decode(-1320897745), new MessageRouter.RouteTable.RouteHandler(Handler313));
            routeHandlers.Add(StringDecoder.Decode(-1320897735), new MessageRouter.RouteTable.RouteHandler(Handler314));
            routeHandlers.Add(StringDecoder.Decode(-1320897589), new MessageRouter.RouteTable.RouteHandler(Handler315));
            routeHandlers.Add(StringDecoder.Decode(-1320897595), new MessageRouter.RouteTable.RouteHandler(Handler316));
            // Handler317 through Handler334, registered on this line and the seventeen after it,
            // also appear as TypeHandler entries in typeHandlers below. A method group can be
            // converted to both RouteHandler and TypeHandler, so these methods' parameter and
            // return types must fit both delegate signatures. Changing the signature of either
            // delegate type, or of one of these methods, can break compilation in both tables.
            routeHandlers.Add(StringDecoder.Decode(-1320897577), new MessageRouter.RouteTable.RouteHandler(Handler317));
            routeHandlers.Add(StringDecoder.Decode(-1320897566), new MessageRouter.RouteTable.RouteHandler(Handler318));
            routeHandlers.Add(StringDecoder.Decode(-1320897539), new MessageRouter.RouteTable.RouteHandler(Handler319));
            routeHandlers.Add(StringDecoder.Decode(-1320897655), new MessageRouter.RouteTable.RouteHandler(Handler320));
            routeHandlers.Add(StringDecoder.Decode(-1320897659), new MessageRouter.RouteTable.RouteHandler(Handler321));
            routeHandlers.Add(StringDecoder.Decode(-1320897647), new MessageRouter.RouteTable.RouteHandler(Handler322));
            routeHandlers.Add(StringDecoder.Decode(-1320860323), new MessageRouter.RouteTable.RouteHandler(Handler323));
            routeHandlers.Add(StringDecoder.Decode(-1320686270), new MessageRouter.RouteTable.RouteHandler(Handler324));
            routeHandlers.Add(StringDecoder.Decode(-1320897619), new MessageRouter.RouteTable.RouteHandler(Handler325));
            routeHandlers.Add(StringDecoder.Decode(-1320897608), new MessageRouter.RouteTable.RouteHandler(Handler326));
            routeHandlers.Add(StringDecoder.Decode(-1320897973), new MessageRouter.RouteTable.RouteHandler(Handler327));
            routeHandlers.Add(StringDecoder.Decode(-1320897980), new MessageRouter.RouteTable.RouteHandler(Handler328));
            routeHandlers.Add(StringDecoder.Decode(-1320897963), new MessageRouter.RouteTable.RouteHandler(Handler329));
            routeHandlers.Add(StringDecoder.Decode(-1320897946), new MessageRouter.RouteTable.RouteHandler(Handler330));
            routeHandlers.Add(StringDecoder.Decode(-1320897929), new MessageRouter.RouteTable.RouteHandler(Handler331));
            routeHandlers.Add(StringDecoder.Decode(-1320898041), new MessageRouter.RouteTable.RouteHandler(Handler332));
            routeHandlers.Add(StringDecoder.Decode(-1320898025), new MessageRouter.RouteTable.RouteHandler(Handler333));
            routeHandlers.Add(StringDecoder.Decode(-1320898015), new MessageRouter.RouteTable.RouteHandler(Handler334));
            routeHandlers.Add(StringDecoder.Decode(-1320897997), new MessageRouter.RouteTable.RouteHandler(Handler335));
            routeHandlers.Add(StringDecoder.Decode(-1320897843), new MessageRouter.RouteTable.RouteHandler(Handler336));
            routeHandlers.Add(StringDecoder.Decode(-1320897825), new MessageRouter.RouteTable.RouteHandler(Handler337));
            routeHandlers.Add(StringDecoder.Decode(-1320897814), new MessageRouter.RouteTable.RouteHandler(Handler338));
            routeHandlers.Add(StringDecoder.Decode(-1320897820), new MessageRouter.RouteTable.RouteHandler(Handler339));
            routeHandlers.Add(StringDecoder.Decode(-1320897802), new MessageRouter.RouteTable.RouteHandler(Handler340));
            routeHandlers.Add(StringDecoder.Decode(-1320699625), new MessageRouter.RouteTable.RouteHandler(Handler341));
            routeHandlers.Add(StringDecoder.Decode(-1320897919), new MessageRouter.RouteTable.RouteHandler(Handler342));
            routeHandlers.Add(StringDecoder.Decode(-1320897891), new MessageRouter.RouteTable.RouteHandler(Handler343));
            routeHandlers.Add(StringDecoder.Decode(-1320897879), new MessageRouter.RouteTable.RouteHandler(Handler344));
            routeHandlers.Add(StringDecoder.Decode(-1320897883), new MessageRouter.RouteTable.RouteHandler(Handler345));
            routeHandlers.Add(StringDecoder.Decode(-1320897870), new MessageRouter.RouteTable.RouteHandler(Handler346));
            routeHandlers.Add(StringDecoder.Decode(-1320898239), new MessageRouter.RouteTable.RouteHandler(Handler347));
            routeHandlers.Add(StringDecoder.Decode(-1320898221), new MessageRouter.RouteTable.RouteHandler(Handler348));
            routeHandlers.Add(StringDecoder.Decode(-1320898193), new MessageRouter.RouteTable.RouteHandler(Handler349));
            routeHandlers.Add(StringDecoder.Decode(-1320898178), new MessageRouter.RouteTable.RouteHandler(Handler350));
            routeHandlers.Add(StringDecoder.Decode(-1320898292), new MessageRouter.RouteTable.RouteHandler(Handler351));
            routeHandlers.Add(StringDecoder.Decode(-1320898276), new MessageRouter.RouteTable.RouteHandler(Handler352));
            routeHandlers.Add(StringDecoder.Decode(-1320898259), new MessageRouter.RouteTable.RouteHandler(Handler353));
            routeHandlers.Add(StringDecoder.Decode(-1320898243), new MessageRouter.RouteTable.RouteHandler(Handler354));
            routeHandlers.Add(StringDecoder.Decode(-1320898100), new MessageRouter.RouteTable.RouteHandler(Handler355));
            routeHandlers.Add(StringDecoder.Decode(-1320898082), new MessageRouter.RouteTable.RouteHandler(Handler356));
            routeHandlers.Add(StringDecoder.Decode(-1320898071), new MessageRouter.RouteTable.RouteHandler(Handler357));
            routeHandlers.Add(StringDecoder.Decode(-1320898053), new MessageRouter.RouteTable.RouteHandler(Handler358));
            routeHandlers.Add(StringDecoder.Decode(-1320898059), new MessageRouter.RouteTable.RouteHandler(Handler359));
            routeHandlers.Add(StringDecoder.Decode(-1320898170), new MessageRouter.RouteTable.RouteHandler(Handler360));
            routeHandlers.Add(StringDecoder.Decode(-1320898153), new MessageRouter.RouteTable.RouteHandler(Handler361));
            routeHandlers.Add(StringDecoder.Decode(-1320898141), new MessageRouter.RouteTable.RouteHandler(Handler362));
            routeHandlers.Add(StringDecoder.Decode(-1320898113), new MessageRouter.RouteTable.RouteHandler(Handler363));
            routeHandlers.Add(StringDecoder.Decode(-1320898481), new MessageRouter.RouteTable.RouteHandler(Handler364));
            routeHandlers.Add(StringDecoder.Decode(-1320898471), new MessageRouter.RouteTable.RouteHandler(Handler365));
            routeHandlers.Add(StringDecoder.Decode(-1320898454), new MessageRouter.RouteTable.RouteHandler(Handler366));
            routeHandlers.Add(StringDecoder.Decode(-1320898438), new MessageRouter.RouteTable.RouteHandler(Handler367));
            routeHandlers.Add(StringDecoder.Decode(-1320898549), new MessageRouter.RouteTable.RouteHandler(Handler368));
            routeHandlers.Add(StringDecoder.Decode(-1320898534), new MessageRouter.RouteTable.RouteHandler(Handler369));
            routeHandlers.Add(StringDecoder.Decode(-1320898519), new MessageRouter.RouteTable.RouteHandler(Handler370));
            routeHandlers.Add(StringDecoder.Decode(-1320898497), new MessageRouter.RouteTable.RouteHandler(Handler371));
            routeHandlers.Add(StringDecoder.Decode(-1320898355), new MessageRouter.RouteTable.RouteHandler(Handler372));
            routeHandlers.Add(StringDecoder.Decode(-1320898344), new MessageRouter.RouteTable.RouteHandler(Handler373));
            routeHandlers.Add(StringDecoder.Decode(-1320898326), new MessageRouter.RouteTable.RouteHandler(Handler374));
            routeHandlers.Add(StringDecoder.Decode(-1320898332), new MessageRouter.RouteTable.RouteHandler(Handler375));
            routeHandlers.Add(StringDecoder.Decode(-1320898314), new MessageRouter.RouteTable.RouteHandler(Handler376));
            routeHandlers.Add(StringDecoder.Decode(-1320898432), new MessageRouter.RouteTable.RouteHandler(Handler377));
            routeHandlers.Add(StringDecoder.Decode(-1320898414), new MessageRouter.RouteTable.RouteHandler(Handler378));
            routeHandlers.Add(StringDecoder.Decode(-1320898388), new MessageRouter.RouteTable.RouteHandler(Handler379));
            routeHandlers.Add(StringDecoder.Decode(-1320898371), new MessageRouter.RouteTable.RouteHandler(Handler380));
            routeHandlers.Add(StringDecoder.Decode(-1320894642), new MessageRouter.RouteTable.RouteHandler(Handler381));
            routeHandlers.Add(StringDecoder.Decode(-1320894625), new MessageRouter.RouteTable.RouteHandler(Handler382));
            routeHandlers.Add(StringDecoder.Decode(-1320894616), new MessageRouter.RouteTable.RouteHandler(Handler383));
            routeHandlers.Add(StringDecoder.Decode(-1320894599), new MessageRouter.RouteTable.RouteHandler(Handler384));
            routeHandlers.Add(StringDecoder.Decode(-1320894604), new MessageRouter.RouteTable.RouteHandler(Handler385));
            routeHandlers.Add(StringDecoder.Decode(-1320894713), new MessageRouter.RouteTable.RouteHandler(Handler386));
            routeHandlers.Add(StringDecoder.Decode(-1320894697), new MessageRouter.RouteTable.RouteHandler(Handler387));
            routeHandlers.Add(StringDecoder.Decode(-1320894682), new MessageRouter.RouteTable.RouteHandler(Handler388));
            routeHandlers.Add(StringDecoder.Decode(-1320894666), new MessageRouter.RouteTable.RouteHandler(Handler389));
            routeHandlers.Add(StringDecoder.Decode(-1320894524), new MessageRouter.RouteTable.RouteHandler(Handler390));
            routeHandlers.Add(StringDecoder.Decode(-1320894486), new MessageRouter.RouteTable.RouteHandler(Handler391));
            routeHandlers.Add(StringDecoder.Decode(-1320894465), new MessageRouter.RouteTable.RouteHandler(Handler392));
            routeHandlers.Add(StringDecoder.Decode(-1320894580), new MessageRouter.RouteTable.RouteHandler(Handler393));
            routeHandlers.Add(StringDecoder.Decode(-1320894562), new MessageRouter.RouteTable.RouteHandler(Handler394));
            routeHandlers.Add(StringDecoder.Decode(-1320894545), new MessageRouter.RouteTable.RouteHandler(Handler395));
            routeHandlers.Add(StringDecoder.Decode(-1320894536), new MessageRouter.RouteTable.RouteHandler(Handler396));
            routeHandlers.Add(StringDecoder.Decode(-1320894903), new MessageRouter.RouteTable.RouteHandler(Handler397));
            routeHandlers.Add(StringDecoder.Decode(-1320894886), new MessageRouter.RouteTable.RouteHandler(Handler398));
            routeHandlers.Add(StringDecoder.Decode(-1320894869), new MessageRouter.RouteTable.RouteHandler(Handler399));
            routeHandlers.Add(StringDecoder.Decode(-1320894876), new MessageRouter.RouteTable.RouteHandler(Handler400));
            routeHandlers.Add(StringDecoder.Decode(-1320894860), new MessageRouter.RouteTable.RouteHandler(Handler401));
            routeHandlers.Add(StringDecoder.Decode(-1320894972), new MessageRouter.RouteTable.RouteHandler(Handler402));
            routeHandlers.Add(StringDecoder.Decode(-1320894956), new MessageRouter.RouteTable.RouteHandler(Handler403));
            routeHandlers.Add(StringDecoder.Decode(-1320894940), new MessageRouter.RouteTable.RouteHandler(Handler404));
            routeHandlers.Add(StringDecoder.Decode(-1320894924), new MessageRouter.RouteTable.RouteHandler(Handler405));
            routeHandlers.Add(StringDecoder.Decode(-1320894777), new MessageRouter.RouteTable.RouteHandler(Handler406));
            routeHandlers.Add(StringDecoder.Decode(-1320894761), new MessageRouter.RouteTable.RouteHandler(Handler407));
            routeHandlers.Add(StringDecoder.Decode(-1320894750), new MessageRouter.RouteTable.RouteHandler(Handler408));
            routeHandlers.Add(StringDecoder.Decode(-1320894721), new MessageRouter.RouteTable.RouteHandler(Handler409));
            routeHandlers.Add(StringDecoder.Decode(-1320894837), new MessageRouter.RouteTable.RouteHandler(Handler410));
            routeHandlers.Add(StringDecoder.Decode(-1320894821), new MessageRouter.RouteTable.RouteHandler(Handler411));
            routeHandlers.Add(StringDecoder.Decode(-1320894805), new MessageRouter.RouteTable.RouteHandler(Handler412));
            routeHandlers.Add(StringDecoder.Decode(-1320894789), new MessageRouter.RouteTable.RouteHandler(Handler413));
            routeHandlers.Add(StringDecoder.Decode(-1320894795), new MessageRouter.RouteTable.RouteHandler(Handler414));
            routeHandlers.Add(StringDecoder.Decode(-1320895161), new MessageRouter.RouteTable.RouteHandler(Handler415));
            routeHandlers.Add(StringDecoder.Decode(-1320895145), new MessageRouter.RouteTable.RouteHandler(Handler416));
            routeHandlers.Add(StringDecoder.Decode(-1320895136), new MessageRouter.RouteTable.RouteHandler(Handler417));
            routeHandlers.Add(StringDecoder.Decode(-1320895118), new MessageRouter.RouteTable.RouteHandler(Handler418));
            routeHandlers.Add(StringDecoder.Decode(-1320895220), new MessageRouter.RouteTable.RouteHandler(Handler419));
            routeHandlers.Add(StringDecoder.Decode(-1320895213), new MessageRouter.RouteTable.RouteHandler(Handler420));
            routeHandlers.Add(StringDecoder.Decode(-1320895197), new MessageRouter.RouteTable.RouteHandler(Handler421));
            routeHandlers.Add(StringDecoder.Decode(-1320895171), new MessageRouter.RouteTable.RouteHandler(Handler422));
            routeHandlers.Add(StringDecoder.Decode(-1320895037), new MessageRouter.RouteTable.RouteHandler(Handler423));
            routeHandlers.Add(StringDecoder.Decode(-1320895012), new MessageRouter.RouteTable.RouteHandler(Handler424));
            routeHandlers.Add(StringDecoder.Decode(-1320894994), new MessageRouter.RouteTable.RouteHandler(Handler425));
            routeHandlers.Add(StringDecoder.Decode(-1320894981), new MessageRouter.RouteTable.RouteHandler(Handler426));
            routeHandlers.Add(StringDecoder.Decode(-1320894988), new MessageRouter.RouteTable.RouteHandler(Handler427));
            routeHandlers.Add(StringDecoder.Decode(-1320895097), new MessageRouter.RouteTable.RouteHandler(Handler428));
            routeHandlers.Add(StringDecoder.Decode(-1320685918), new MessageRouter.RouteTable.RouteHandler(Handler429));
            routeHandlers.Add(StringDecoder.Decode(-1320895086), new MessageRouter.RouteTable.RouteHandler(Handler430));
            routeHandlers.Add(StringDecoder.Decode(-1320698977), new MessageRouter.RouteTable.RouteHandler(Handler431));
            routeHandlers.Add(StringDecoder.Decode(-1320845862), new MessageRouter.RouteTable.RouteHandler(Handler432));
            routeHandlers.Add(StringDecoder.Decode(-1320741831), new MessageRouter.RouteTable.RouteHandler(Handler433));
            routeHandlers.Add(StringDecoder.Decode(-1320845840), new MessageRouter.RouteTable.RouteHandler(Handler434));
            routeHandlers.Add(StringDecoder.Decode(-1320845950), new MessageRouter.RouteTable.RouteHandler(Handler435));
            routeHandlers.Add(StringDecoder.Decode(-1320895057), new MessageRouter.RouteTable.RouteHandler(Handler436));
            routeHandlers.Add(StringDecoder.Decode(-1320845890), new MessageRouter.RouteTable.RouteHandler(Handler437));
            routeHandlers.Add(StringDecoder.Decode(-1320845924), new MessageRouter.RouteTable.RouteHandler(Handler438));
            routeHandlers.Add(StringDecoder.Decode(-1320850397), new MessageRouter.RouteTable.RouteHandler(Handler439));
            routeHandlers.Add(StringDecoder.Decode(-1320895048), new MessageRouter.RouteTable.RouteHandler(Handler440));
            routeHandlers.Add(StringDecoder.Decode(-1320895414), new MessageRouter.RouteTable.RouteHandler(Handler441));
            routeHandlers.Add(StringDecoder.Decode(-1320895398), new MessageRouter.RouteTable.RouteHandler(Handler442));
            routeHandlers.Add(StringDecoder.Decode(-1320895404), new MessageRouter.RouteTable.RouteHandler(Handler443));
            routeHandlers.Add(StringDecoder.Decode(-1320895385), new MessageRouter.RouteTable.RouteHandler(Handler444));
            routeHandlers.Add(StringDecoder.Decode(-1320895375), new MessageRouter.RouteTable.RouteHandler(Handler445));
            routeHandlers.Add(StringDecoder.Decode(-1320895476), new MessageRouter.RouteTable.RouteHandler(Handler446));
            routeHandlers.Add(StringDecoder.Decode(-1320895460), new MessageRouter.RouteTable.RouteHandler(Handler447));
            routeHandlers.Add(StringDecoder.Decode(-1320895443), new MessageRouter.RouteTable.RouteHandler(Handler448));
            routeHandlers.Add(StringDecoder.Decode(-1320895427), new MessageRouter.RouteTable.RouteHandler(Handler449));
            routeHandlers.Add(StringDecoder.Decode(-1320704377), new MessageRouter.RouteTable.RouteHandler(Handler450));
            routeHandlers.Add(StringDecoder.Decode(-1320895283), new MessageRouter.RouteTable.RouteHandler(Handler451));
            routeHandlers.Add(StringDecoder.Decode(-1320895267), new MessageRouter.RouteTable.RouteHandler(Handler452));
            routeHandlers.Add(StringDecoder.Decode(-1320895251), new MessageRouter.RouteTable.RouteHandler(Handler453));
            routeHandlers.Add(StringDecoder.Decode(-1320895246), new MessageRouter.RouteTable.RouteHandler(Handler454));
            routeHandlers.Add(StringDecoder.Decode(-1320895357), new MessageRouter.RouteTable.RouteHandler(Handler455));
            routeHandlers.Add(StringDecoder.Decode(-1320895317), new MessageRouter.RouteTable.RouteHandler(Handler456));
            routeHandlers.Add(StringDecoder.Decode(-1320895304), new MessageRouter.RouteTable.RouteHandler(Handler457));
            routeHandlers.Add(StringDecoder.Decode(-1320895671), new MessageRouter.RouteTable.RouteHandler(Handler458));
            routeHandlers.Add(StringDecoder.Decode(-1320895654), new MessageRouter.RouteTable.RouteHandler(Handler459));
            routeHandlers.Add(StringDecoder.Decode(-1320895637), new MessageRouter.RouteTable.RouteHandler(Handler460));
            routeHandlers.Add(StringDecoder.Decode(-1320895646), new MessageRouter.RouteTable.RouteHandler(Handler461));
            routeHandlers.Add(StringDecoder.Decode(-1320895619), new MessageRouter.RouteTable.RouteHandler(Handler462));
            routeHandlers.Add(StringDecoder.Decode(-1320895736), new MessageRouter.RouteTable.RouteHandler(Handler463));
            routeHandlers.Add(StringDecoder.Decode(-1320895717), new MessageRouter.RouteTable.RouteHandler(Handler464));
            routeHandlers.Add(StringDecoder.Decode(-1320895727), new MessageRouter.RouteTable.RouteHandler(Handler465));
            routeHandlers.Add(StringDecoder.Decode(-1320857763), new MessageRouter.RouteTable.RouteHandler(Handler466));
            routeHandlers.Add(StringDecoder.Decode(-1320895700), new MessageRouter.RouteTable.RouteHandler(Handler467));
            routeHandlers.Add(StringDecoder.Decode(-1320853613), new MessageRouter.RouteTable.RouteHandler(Handler468));
            routeHandlers.Add(StringDecoder.Decode(-1320895681), new MessageRouter.RouteTable.RouteHandler(Handler469));
            routeHandlers.Add(StringDecoder.Decode(-1320895690), new MessageRouter.RouteTable.RouteHandler(Handler470));
            routeHandlers.Add(StringDecoder.Decode(-1320895539), new MessageRouter.RouteTable.RouteHandler(Handler471));
            routeHandlers.Add(StringDecoder.Decode(-1320895523), new MessageRouter.RouteTable.RouteHandler(Handler472));
            routeHandlers.Add(StringDecoder.Decode(-1320709180), new MessageRouter.RouteTable.RouteHandler(Handler473));
            routeHandlers.Add(StringDecoder.Decode(-1320709175), new MessageRouter.RouteTable.RouteHandler(Handler474));
            routeHandlers.Add(StringDecoder.Decode(-1320895505), new MessageRouter.RouteTable.RouteHandler(Handler475));
            routeHandlers.Add(StringDecoder.Decode(-1320895495), new MessageRouter.RouteTable.RouteHandler(Handler476));
            routeHandlers.Add(StringDecoder.Decode(-1320895605), new MessageRouter.RouteTable.RouteHandler(Handler477));
            routeHandlers.Add(StringDecoder.Decode(-1320895611), new MessageRouter.RouteTable.RouteHandler(Handler478));
            routeHandlers.Add(StringDecoder.Decode(-1320895593), new MessageRouter.RouteTable.RouteHandler(Handler479));
            routeHandlers.Add(StringDecoder.Decode(-1320895583), new MessageRouter.RouteTable.RouteHandler(Handler480));
            routeHandlers.Add(StringDecoder.Decode(-1320682961), new MessageRouter.RouteTable.RouteHandler(Handler481));
            routeHandlers.Add(StringDecoder.Decode(-1320895565), new MessageRouter.RouteTable.RouteHandler(Handler482));
            routeHandlers.Add(StringDecoder.Decode(-1320895922), new MessageRouter.RouteTable.RouteHandler(Handler483));
            routeHandlers.Add(StringDecoder.Decode(-1320895912), new MessageRouter.RouteTable.RouteHandler(Handler484));
            routeHandlers.Add(StringDecoder.Decode(-1320895894), new MessageRouter.RouteTable.RouteHandler(Handler485));
            routeHandlers.Add(StringDecoder.Decode(-1320895877), new MessageRouter.RouteTable.RouteHandler(Handler486));
            routeHandlers.Add(StringDecoder.Decode(-1320895882), new MessageRouter.RouteTable.RouteHandler(Handler487));
            routeHandlers.Add(StringDecoder.Decode(-1320895998), new MessageRouter.RouteTable.RouteHandler(Handler488));
            routeHandlers.Add(StringDecoder.Decode(-1320895970), new MessageRouter.RouteTable.RouteHandler(Handler489));
            routeHandlers.Add(StringDecoder.Decode(-1320895958), new MessageRouter.RouteTable.RouteHandler(Handler490));
            routeHandlers.Add(StringDecoder.Decode(-1320895962), new MessageRouter.RouteTable.RouteHandler(Handler491));
            routeHandlers.Add(StringDecoder.Decode(-1320895946), new MessageRouter.RouteTable.RouteHandler(Handler492));
            routeHandlers.Add(StringDecoder.Decode(-1320895808), new MessageRouter.RouteTable.RouteHandler(Handler493));
            routeHandlers.Add(StringDecoder.Decode(-1320895792), new MessageRouter.RouteTable.RouteHandler(Handler494));
            routeHandlers.Add(StringDecoder.Decode(-1320895764), new MessageRouter.RouteTable.RouteHandler(Handler495));
            routeHandlers.Add(StringDecoder.Decode(-1320895757), new MessageRouter.RouteTable.RouteHandler(Handler496));
            routeHandlers.Add(StringDecoder.Decode(-1320895858), new MessageRouter.RouteTable.RouteHandler(Handler497));
            routeHandlers.Add(StringDecoder.Decode(-1320895848), new MessageRouter.RouteTable.RouteHandler(Handler498));
            routeHandlers.Add(StringDecoder.Decode(-1320895832), new MessageRouter.RouteTable.RouteHandler(Handler499));
            routeHandlers.Add(StringDecoder.Decode(-1320895835), new MessageRouter.RouteTable.RouteHandler(Handler500));
            // This line and the next both dispatch to Handler501, so two keys share one method.
            routeHandlers.Add(StringDecoder.Decode(-1320895823), new MessageRouter.RouteTable.RouteHandler(Handler501));
            routeHandlers.Add(StringDecoder.Decode(-1320896179), new MessageRouter.RouteTable.RouteHandler(Handler501));
            routeHandlers.Add(StringDecoder.Decode(-1320896168), new MessageRouter.RouteTable.RouteHandler(Handler502));
            routeHandlers.Add(StringDecoder.Decode(-1320896149), new MessageRouter.RouteTable.RouteHandler(Handler503));
            routeHandlers.Add(StringDecoder.Decode(-1320896160), new MessageRouter.RouteTable.RouteHandler(Handler504));
            routeHandlers.Add(StringDecoder.Decode(-1320896132), new MessageRouter.RouteTable.RouteHandler(Handler505));
            // This line and the next both dispatch to Handler506, so two keys share one method.
            routeHandlers.Add(StringDecoder.Decode(-1320896243), new MessageRouter.RouteTable.RouteHandler(Handler506));
            routeHandlers.Add(StringDecoder.Decode(-1320690625), new MessageRouter.RouteTable.RouteHandler(Handler506));
            routeHandlers.Add(StringDecoder.Decode(-1320688682), new MessageRouter.RouteTable.RouteHandler(Handler507));
            routeHandlers.Add(StringDecoder.Decode(-1320682851), new MessageRouter.RouteTable.RouteHandler(Handler508));
            routeHandlers.Add(StringDecoder.Decode(-1320896229), new MessageRouter.RouteTable.RouteHandler(Handler509));
            routeHandlers.Add(StringDecoder.Decode(-1320896236), new MessageRouter.RouteTable.RouteHandler(Handler510));
            routeHandlers.Add(StringDecoder.Decode(-1320852504), new MessageRouter.RouteTable.RouteHandler(Handler511));
            routeHandlers.Add(StringDecoder.Decode(-1320683414), new MessageRouter.RouteTable.RouteHandler(Handler512));
            routeHandlers.Add(StringDecoder.Decode(-1320682753), new MessageRouter.RouteTable.RouteHandler(Handler513));
            routeHandlers.Add(StringDecoder.Decode(-1320682794), new MessageRouter.RouteTable.RouteHandler(Handler514));
            routeHandlers.Add(StringDecoder.Decode(-1320684754), new MessageRouter.RouteTable.RouteHandler(Handler515));
            routeHandlers.Add(StringDecoder.Decode(-1320810315), new MessageRouter.RouteTable.RouteHandler(Handler516));
            routeHandlers.Add(StringDecoder.Decode(-1320896218), new MessageRouter.RouteTable.RouteHandler(Handler517));
            routeHandlers.Add(StringDecoder.Decode(-1320896207), new MessageRouter.RouteTable.RouteHandler(Handler518));
            routeHandlers.Add(StringDecoder.Decode(-1320896052), new MessageRouter.RouteTable.RouteHandler(Handler519));
            routeHandlers.Add(StringDecoder.Decode(-1320896034), new MessageRouter.RouteTable.RouteHandler(Handler520));
            routeHandlers.Add(StringDecoder.Decode(-1320852187), new MessageRouter.RouteTable.RouteHandler(Handler521));
            routeHandlers.Add(StringDecoder.Decode(-1320896024), new MessageRouter.RouteTable.RouteHandler(Handler522));
            routeHandlers.Add(StringDecoder.Decode(-1320896005), new MessageRouter.RouteTable.RouteHandler(Handler523));
            routeHandlers.Add(StringDecoder.Decode(-1320896010), new MessageRouter.RouteTable.RouteHandler(Handler524));
            routeHandlers.Add(StringDecoder.Decode(-1320896122), new MessageRouter.RouteTable.RouteHandler(Handler525));
            routeHandlers.Add(StringDecoder.Decode(-1320896106), new MessageRouter.RouteTable.RouteHandler(Handler526));
            routeHandlers.Add(StringDecoder.Decode(-1320896094), new MessageRouter.RouteTable.RouteHandler(Handler527));
            routeHandlers.Add(StringDecoder.Decode(-1320896077), new MessageRouter.RouteTable.RouteHandler(Handler528));
            routeHandlers.Add(StringDecoder.Decode(-1320896445), new MessageRouter.RouteTable.RouteHandler(Handler529));
            routeHandlers.Add(StringDecoder.Decode(-1320896418), new MessageRouter.RouteTable.RouteHandler(Handler530));
            routeHandlers.Add(StringDecoder.Decode(-1320896407), new MessageRouter.RouteTable.RouteHandler(Handler531));
            routeHandlers.Add(StringDecoder.Decode(-1320896411), new MessageRouter.RouteTable.RouteHandler(Handler532));
            // Handler533 is registered on this line and the next two, and once more a few lines
            // below. That gives it four keys in total.
            routeHandlers.Add(StringDecoder.Decode(-1320896393), new MessageRouter.RouteTable.RouteHandler(Handler533));
            routeHandlers.Add(StringDecoder.Decode(-1320896508), new MessageRouter.RouteTable.RouteHandler(Handler533));
            routeHandlers.Add(StringDecoder.Decode(-1320896490), new MessageRouter.RouteTable.RouteHandler(Handler533));
            // Handler534 is registered on this line and the four after it, and once more two lines
            // below. That gives it six keys in total. The Handler533 and Handler534 registrations
            // interleave rather than forming two separate runs.
            routeHandlers.Add(StringDecoder.Decode(-1320896468), new MessageRouter.RouteTable.RouteHandler(Handler534));
            routeHandlers.Add(StringDecoder.Decode(-1320896457), new MessageRouter.RouteTable.RouteHandler(Handler534));
            routeHandlers.Add(StringDecoder.Decode(-1320896319), new MessageRouter.RouteTable.RouteHandler(Handler534));
            routeHandlers.Add(StringDecoder.Decode(-1320896301), new MessageRouter.RouteTable.RouteHandler(Handler534));
            routeHandlers.Add(StringDecoder.Decode(-1320896278), new MessageRouter.RouteTable.RouteHandler(Handler534));
            // This is the fourth and last key for Handler533. It sits between Handler534
            // registrations, so do not treat the block as ordered by handler.
            routeHandlers.Add(StringDecoder.Decode(-1320896284), new MessageRouter.RouteTable.RouteHandler(Handler533));
            routeHandlers.Add(StringDecoder.Decode(-1320708589), new MessageRouter.RouteTable.RouteHandler(Handler534));
            // The last string-keyed entry, and the only one for Handler535. With this line,
            // routeHandlers holds 568 entries: one per Add call from the first registration down
            // to here.
            routeHandlers.Add(StringDecoder.Decode(-1320896373), new MessageRouter.RouteTable.RouteHandler(Handler535));
            // The typeHandlers dictionary is keyed by System.Type, compared with Type equality. A
            // class derived from one of the message types below is therefore a different key and
            // has no entry of its own in this dictionary. It is filled after routeHandlers, inside
            // the same one-time initializer.
            typeHandlers = new System.Collections.Generic.Dictionary<System.Type, MessageRouter.RouteTable.TypeHandler>();
            // Message1 and Message2 both dispatch to Handler317. Two distinct types share one
            // TypeHandler method, just as several string keys share a RouteHandler method above.
            typeHandlers.Add(typeof(MessageRouter.Message1), new MessageRouter.RouteTable.TypeHandler(Handler317));
            // This is the second type routed to Handler317. Handler317 is also bound to a string
            // key in routeHandlers, so that one method serves two type keys and one string key.
            typeHandlers.Add(typeof(MessageRouter.Message2), new MessageRouter.RouteTable.TypeHandler(Handler317));
            typeHandlers.Add(typeof(MessageRouter.Message3), new MessageRouter.RouteTable.TypeHandler(Handler318));
            typeHandlers.Add(typeof(MessageRouter.Message4), new MessageRouter.RouteTable.TypeHandler(Handler319));
            typeHandlers.Add(typeof(MessageRouter.Message5), new MessageRouter.RouteTable.TypeHandler(Handler320));
            typeHandlers.Add(typeof(MessageRouter.Message6), new MessageRouter.RouteTable.TypeHandler(Handler321));
            // The message type numbers and handler numbers are not in step. Message7 through
            // Message10 map to Handler326 through Handler329, while Message11 through Message14, a
            // few lines down, map back to Handler322 through Handler325. Look up each pair instead
            // of deriving a handler from a message number.
            typeHandlers.Add(typeof(MessageRouter.Message7), new MessageRouter.RouteTable.TypeHandler(Handler326));
            typeHandlers.Add(typeof(MessageRouter.Message8), new MessageRouter.RouteTable.TypeHandler(Handler327));
            typeHandlers.Add(typeof(MessageRouter.Message9), new MessageRouter.RouteTable.TypeHandler(Handler328));
            typeHandlers.Add(typeof(MessageRouter.Message10), new MessageRouter.RouteTable.TypeHandler(Handler329));
            // Message11 to Message14 take Handler322 to Handler325. Those handlers fill the range
            // skipped by Message7 to Message10.
            typeHandlers.Add(typeof(MessageRouter.Message11), new MessageRouter.RouteTable.TypeHandler(Handler322));
            typeHandlers.Add(typeof(MessageRouter.Message12), new MessageRouter.RouteTable.TypeHandler(Handler323));
            typeHandlers.Add(typeof(MessageRouter.Message13), new MessageRouter.RouteTable.TypeHandler(Handler324));
            typeHandlers.Add(typeof(MessageRouter.Message14), new MessageRouter.RouteTable.TypeHandler(Handler325));
            // From Message15 onward the mapping runs in order again. Message15 maps to Handler330,
            // and each later type maps to the next handler up.
            typeHandlers.Add(typeof(MessageRouter.Message15), new MessageRouter.RouteTable.TypeHandler(Handler330));
            typeHandlers.Add(typeof(MessageRouter.Message16), new MessageRouter.RouteTable.TypeHandler(Handler331));
            typeHandlers.Add(typeof(MessageRouter.Message17), new MessageRouter.RouteTable.TypeHandler(Handler332));
            typeHandlers.Add(typeof(MessageRouter.Message18), new MessageRouter.RouteTable.TypeHandler(Handler333));
            // The last type entry. With this line, typeHandlers holds 19 entries, one per message
            // type from Message1 to Message19, served by 18 distinct handler methods because
            // Message1 and Message2 share one.
            typeHandlers.Add(typeof(MessageRouter.Message19), new MessageRouter.RouteTable.TypeHandler(Handler334));
        }
    }
}
