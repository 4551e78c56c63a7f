/*
 * Wraps a PDF annotation dictionary held in a deferred store and reads or edits its border, color,
 * name and appearance entries. Every accessor goes through GetDictionary, which resolves the store
 * on each call, and through DictionaryChain lookups that return null when a key is absent or holds
 * another kind of value. The border getters prefer the /BS dictionary and fall back to the /Border
 * array, while the border setters write both forms. Setters other than SetLabel and the appearance
 * setters call Attach before editing, which makes this annotation the document's current one and
 * detaches any previous one. Detach and Release clear that slot and discard the store.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SkiaSharp;
using Svg.Skia;
using System.Drawing;

/// <summary>
/// Base class for annotations
/// </summary>
internal abstract class AnnotationBase
{

    /// <summary>
    /// Annotation dictionary (see PDF spec)
    /// </summary>
    private readonly ClonedObject store;

    /// <summary>
    /// The store is kept as given and resolved only when a member needs it; derived classes supply
    /// it.
    /// </summary>
    private protected AnnotationBase( ClonedObject cDictionary )
    {
        this.store = cDictionary;
    }

    internal ClonedObject GetStore()
    {
        return this.store;
    }

    /// <summary>
    /// Returns the annotation dictionary (see PDF spec)
    /// </summary>
    /// <returns></returns>
    internal HashDictionary GetDictionary()
    {
        // The deferred result is resolved on every call and cast to HashDictionary, so a store
        // whose result is another kind throws InvalidCastException here.
        return ( HashDictionary )( ( DeferredBase )this.GetStore() ).GetOrCreateResult();
    }

    /// <summary>
    /// Gets the appearance directionary (see PDF spec)
    /// </summary>
    /// <param name="createIfNotExists"></param>
    /// <returns></returns>
    private protected HashDictionary GetOrCreateSubDictionary( bool createIfNotExists )
    {
      // /AP is accepted only when it resolves to a dictionary; a missing /AP or one of another
      // kind yields null.
      HashDictionary appearances = ( HashDictionary )DictionaryChain.GetResolvedValue( this.GetDictionary(),
                    Symbol.AP,
                    true,
                      new ValueKind[]
                        {
                          ValueKind.Dictionary
                        });

      // With createIfNotExists false a missing /AP stays null, and callers must handle that. With
      // true an empty dictionary is stored under /AP and returned, so later writes land in the
      // annotation.
      if ( appearances == null &
           createIfNotExists )
      {
        appearances = HashDictionary.CreateDefault();
        this.GetDictionary()[ Symbol.AP ] = appearances;
      }

      return appearances;
    }

    /// <summary>
    /// Gets the border dash pattern (see PDF spec)
    /// </summary>
    private protected WeightedSet GetBorderDash()
    {
      // The /BS dictionary takes precedence: once /BS exists, /Border is never consulted for the
      // dash, even if /BS has no /D.
      HashDictionary dict = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                      Symbol.BS,
                      true,
                      new ValueKind[]
                        {
                          ValueKind.Dictionary
                        }) as HashDictionary;

      if ( dict != null )
      {
        NodeList2 array = DictionaryChain.GetResolvedValue( dict,
                         Symbol.D,
                         true,
                         new ValueKind[]
                          {
                            ValueKind.Array
                          }) as NodeList2;
        if ( array != null )
        {
          // /BS /D is present, so its numbers become the dash pattern.
          return WeightedSet.FromSourceWithTotal( array, 0 );
        }
        else
        {
          // /BS without /D yields a one-entry pattern of 3 rather than an empty pattern.
          return WeightedSet.FromSourceWithTotal( NodeList2.FromArray<NumericValue>( new[] { NumericValue.FromDouble( 3 ) } ),      // Default value is [3]
                          0 );
        }
      }
      else
      {
        // Without /BS, the dash is the fourth element (index 3) of /Border; for example [0 0 1 [3
        // 2]] gives the pattern 3, 2.
        NodeList2 borderArray = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                               Symbol.Border,
                               true,
                               new ValueKind[]
                                {
                                  ValueKind.Array
                                }) as NodeList2;
        if ( borderArray != null )
        {
          NodeList2 dashArray = ValueHelpers.GetResolvedItem( borderArray,
                         3,
                         true,
                         new ValueKind[]
                          {
                            ValueKind.Array
                          }) as NodeList2;
          if ( dashArray != null )
          {
            return WeightedSet.FromSourceWithTotal( dashArray,
                            0 );
          }
        }
      }

      // Neither /BS /D nor a dash array in /Border, so an empty pattern is returned, which callers
      // treat as solid.
      return WeightedSet.Zero;
    }

    /// <summary>
    /// Sets the border dash pattern (see PDF spec)
    /// </summary>
    private protected void SetBorderDash( WeightedSet dash )
    {
      // Attach runs before any edit, so the changed dictionary belongs to the document's current
      // annotation.
      this.Attach();

      HashDictionary dict = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                      Symbol.BS,
                      true,
                      new ValueKind[]
                        {
                          ValueKind.Dictionary
                        }) as HashDictionary;

      // When /BS is missing, /Border is removed and a fresh /BS created. /Border is then rebuilt
      // below from defaults plus the new dash, so a width held only in the old /Border is not
      // carried over.
      if ( dict == null )
      {
        this.GetDictionary().Remove( Symbol.Border );

        dict = HashDictionary.CreateDefault();
        this.GetDictionary()[ Symbol.BS ] = dict;

      }

      // Store the dash array in the border style dictionary
      dict[ Symbol.D ] = NodeList2.FromItems<NumericValue>( dash.GetValues().Select(p => NumericValue.FromDouble(p)) );


        // Access or create the /Border entry
        NodeList2 borderArray = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                               Symbol.Border,
                               true,
                               new ValueKind[]
                                {
                                  ValueKind.Array
                                }) as NodeList2;

        if ( borderArray == null )
        {
            borderArray = NodeList2.GetEmpty();
            this.GetDictionary()[ Symbol.Border ] = borderArray;
        }

        // Ensure that the border array has at least three entries
        while ( borderArray.Count < 2 )
        {
            // The first two /Border entries are the corner radii, padded with 0. An empty array
            // becomes [0 0] here and [0 0 1] after the next step.
            borderArray.Add( NumericValue.FromDouble( 0 ) );
        }

        // Not clear if missing value means 1 or 0.
        // Adding to doc shows incorrectly on Acrobat, so store 1
        // in missing value instances.
        if (borderArray.Count < 3)
        {
            borderArray.Add(NumericValue.FromDouble(1));
        }

        // Store the dash array in the 4th entry of the
        // border array if a dash is present
        if ( dash.GetValues()
               .Count > 0 )
        {
          NodeList2 borderDash = NodeList2.FromItems<NumericValue>( dash.GetValues()
                                     .Select( p => NumericValue.FromDouble( p ) ) );

          // Index 3 holds the dash. With [0 0 1] the new array is appended; with four or more
          // entries, index 3 is overwritten.
          if ( borderArray.Count < 4 )
          {
            // There isn't a 4th entry, so add it
            borderArray.Add( borderDash );
          }
          else
          {
            // Replace the 4th entry with the new dash array
            borderArray[ 3 ] = borderDash;
          }
        }
        else
        {
            // An empty dash removes the fourth element only when the array has exactly four
            // entries. /BS /D was still set to an empty array above.
            if (borderArray.Count == 4)
            {
                borderArray.RemoveAt(3);
            }
        }
    }

    /// <summary>
    /// Gets the style of the boundary for adding dashes, underlines,
    /// beveled borders, etc. (see PDF spec)
    /// </summary>
    private protected AlignmentKind2 GetBorderStyleKind()
    {
      HashDictionary dict = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                      Symbol.BS,
                      true,
                       new ValueKind[]
                        {
                          ValueKind.Dictionary
                        }) as HashDictionary;
      if ( dict != null )
      {
        Symbol style = DictionaryChain.GetResolvedValue( dict,
                         Symbol.S,
                         true,
                         new ValueKind[]
                          {
                            ValueKind.Name
                          }) as Symbol;
        if ( style != null )
        {
          if ( Symbol.D.Equals( style ) )
          {
            return AlignmentKind2.Dashed;
          }
          else if ( Symbol.B.Equals( style ) )
          {
            return AlignmentKind2.Beveled;
          }
          else if ( Symbol.I.Equals( style ) )
          {
            return AlignmentKind2.Inset;
          }
          else if ( Symbol.U.Equals( style ) )
          {
            return AlignmentKind2.Underline;
          }
        }
      }

      return AlignmentKind2.Solid;
    }

    /// <summary>
    /// Set the style of the boundary for adding dashes, underlines,
    /// beveled borders, etc. (see PDF spec)
    /// </summary>
    private protected void SetBorderStyleKind( AlignmentKind2 style )
    {
        // Unknown has no /S name, so it is rejected before Attach touches the document.
        if (style == AlignmentKind2.Unknown)
        {
            throw ExceptionFactory.NotSupportedFormatted(new object[] { EmbeddedStrings.GetString(-1352114257), EmbeddedStrings.GetString(-1351749289) });
        }

        this.Attach();
      HashDictionary dict = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                      Symbol.BS,
                      true,
                      new ValueKind[]
                        {
                          ValueKind.Dictionary
                        }) as HashDictionary;

      // As in SetBorderDash, a missing /BS causes /Border to be removed, so after this call the
      // style lives only in /BS.
      if ( dict == null )
      {
        this.GetDictionary().Remove( Symbol.Border );

        dict = HashDictionary.CreateDefault();
        this.GetDictionary()[ Symbol.BS ] = dict;
      }

      switch ( style )
      {
        case AlignmentKind2.Dashed:
            dict[ Symbol.S ] = Symbol.D;
            break;

        case AlignmentKind2.Beveled:
            dict[ Symbol.S ] = Symbol.B;
            break;

        case AlignmentKind2.Inset:
            dict[ Symbol.S ] = Symbol.I;
            break;

        case AlignmentKind2.Underline:
            dict[ Symbol.S ] = Symbol.U;
            break;

        default:
            dict[ Symbol.S ] = Symbol.S;
            break;
      }
    }

    private protected double GetBorderWidth()
    {
      HashDictionary dict = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                      Symbol.BS,
                      true,
                      new ValueKind[]
                        {
                          ValueKind.Dictionary
                        }) as HashDictionary;
      if ( dict != null )
      {
        // With /BS present, the width is /W, or 1 if /W is absent. /Border is then ignored even if
        // it holds a width.
        return DictionaryChain.GetValueOrDefault<NumericValue>( dict,
                     Symbol.W,
                        NumericValue.FromDouble( 1 ) ).GetEmpty();
      }

      NodeList2 borderArray = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                             Symbol.Border,
                             true,
                             new ValueKind[]
                              {
                                ValueKind.Array
                              }) as NodeList2;
      if ( borderArray != null )
      {
        // Without /BS, the width is /Border index 2, defaulting to 1 when the array is shorter
        // than three entries.
        return ValueHelpers.GetItemOrDefault<NumericValue>( borderArray,
                     2,
                     NumericValue.FromDouble( 1 ) ).GetEmpty();
      }

      // Neither /BS nor /Border, so the width is 1.
      return 1;
    }

    private protected void SetBorderWidth( double width )
    {
      // validate
      NumericValue.ValidateFinite( width );

      // Zero is allowed, and InsetRectangle then returns the boundary unchanged. Negative widths
      // throw before Attach, so nothing is changed.
      if ( width < 0 )
      {
        throw ExceptionFactory.OutOfRangeCapacity( new object[]
                        {
                          EmbeddedStrings.GetString(-1352025634),
                          width,  // value
                          0       // minimum
                        });
      }

      this.Attach();

      HashDictionary dict = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                      Symbol.BS,
                      true,
                      new ValueKind[]
                        {
                          ValueKind.Dictionary
                        }) as HashDictionary;

      if ( dict == null )
      {
        this.GetDictionary().Remove( Symbol.Border );

        dict = HashDictionary.CreateDefault();
        this.GetDictionary()[ Symbol.BS ] = dict;
      }

      // The width is written to both /BS /W and /Border index 2, so readers of either form see the
      // same value. For example, width 2 on an annotation with neither entry gives /BS << /W 2 >>
      // and /Border [0 0 2].
      dict[ Symbol.W ] = NumericValue.FromDouble( width );


      // Access or create the /Border entry
      NodeList2 borderArray = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                             Symbol.Border,
                             true,
                             new ValueKind[]
                              {
                                ValueKind.Array
                              }) as NodeList2;

      if ( borderArray == null )
      {
        borderArray = NodeList2.GetEmpty();
        this.GetDictionary()[ Symbol.Border ] = borderArray;
      }

      // Ensure that the border array has at least three entries
      while ( borderArray.Count < 2 )
      {
          borderArray.Add(NumericValue.FromDouble(0));
      }

      // Unlike SetBorderDash, which appends 1, the third entry here is the requested width.
      if ( borderArray.Count < 3 )
      {
          borderArray.Add(NumericValue.FromDouble(width));
      }
      else
      {
          borderArray[ 2 ] = NumericValue.FromDouble( width );
      }
    }

    private protected virtual ColorValue? GetColor()
    {
        NodeList2 array = DictionaryChain.GetResolvedValue( this.GetDictionary(),
                     Symbol.C,
                     true,
                     new ValueKind[]
                      {
                        ValueKind.Array
                      }) as NodeList2;
      if ( array == null )
      {
        return null;
      }

      // The /C array length selects the color space: 1 is gray, 3 is RGB and 4 is CMYK. An empty
      // array or any other length yields null, the same as a missing /C.
      switch ( array.Count )
      {
        case 1:
            return ColorValue.FromGray( ValueHelpers.GetItemOrDefault<NumericValue>( array, 0, NumericValue.Zero ).GetEmpty() );

        case 3:
            return ColorValue.FromRgb( ValueHelpers.GetItemOrDefault<NumericValue>( array, 0, NumericValue.Zero ).GetEmpty(),
                         ValueHelpers.GetItemOrDefault<NumericValue>( array, 1, NumericValue.Zero ).GetEmpty(),
                         ValueHelpers.GetItemOrDefault<NumericValue>( array, 2, NumericValue.Zero ).GetEmpty() );

        case 4:
            return ColorValue.FromCmyk( ValueHelpers.GetItemOrDefault<NumericValue>( array, 0, NumericValue.Zero ).GetEmpty(),
                         ValueHelpers.GetItemOrDefault<NumericValue>( array, 1, NumericValue.Zero ).GetEmpty(),
                         ValueHelpers.GetItemOrDefault<NumericValue>( array, 2, NumericValue.Zero ).GetEmpty(),
                         ValueHelpers.GetItemOrDefault<NumericValue>( array, 3, NumericValue.Zero ).GetEmpty() );

        default:
            return null;
      }
    }

    private protected virtual void SetColor( ColorValue? color )
    {
        if ( color.HasValue )
        {
            // Only gray, device RGB and CMYK colors are accepted. Any other color space throws
            // before Attach, leaving the dictionary untouched.
            if ( !( color.Value.GetColorSpace() is GrayColorSpace ) &&
                 !( color.Value.GetColorSpace() is DeviceRgbColorSpace ) &&
                 !( color.Value.GetColorSpace() is CmykColorSpace ) )
            {
                throw ExceptionFactory.ArgumentDefault();
            }
        }

        this.Attach();

        // A null color removes /C, which GetColor then reports as null.
        if ( !color.HasValue )
        {
          this.GetDictionary()
            .Remove( Symbol.C );
          return;
        }

        double red;
        double green;
        double blue;
        // /C is written as a three-number RGB array only when TryGetRgb succeeds; otherwise any
        // existing /C is left as it was.
        if ( color.Value.TryGetRgb( out red, out green, out blue ) )
        {
          this.GetDictionary()[ Symbol.C ] = NodeList2.FromArray<NumericValue>( new[] { NumericValue.FromDouble( red ), NumericValue.FromDouble( green ), NumericValue.FromDouble( blue ) } );
        }
    }

    private protected virtual ColorValue? GetColorBase()
    {
      // GetColorBase and SetColorBase only forward to the virtual GetColor and SetColor, so
      // overrides of those apply here too.
      return this.GetColor();
    }

    private protected virtual void SetColorBase( ColorValue? color )
    {
      this.SetColor( color );
    }

    /// <summary>
    /// Returns a new rectangle that represents the base/entry 'rectangle' of the annotation but with
    /// the border width deducted from each side.
    /// </summary>
    /// <param name="boundary"></param>
    /// <param name="borderWidth"></param>
    /// <returns></returns>
    internal Rectangle InsetRectangle( Rectangle boundary,
                         out double borderWidth )
    {
      // Disregard negative border weights. The behaviour of viewers is
      // inconsistent, so let viewers deal with them
      borderWidth = this.GetBorderWidth();
      // With a zero width, the boundary is returned unchanged and no style lookup is made.
      if ( borderWidth == 0 )
      {
        return boundary;
      }

      AlignmentKind2 style = this.GetBorderStyleKind();

      // Beveled and Inset styles count the width twice; for example, width 2 with Beveled gives an
      // inset of 4.
      borderWidth = style == AlignmentKind2.Beveled ||
          style == AlignmentKind2.Inset ? borderWidth * 2 : borderWidth;

      // Example: width 1.5 with Inset gives 3, and a 100 by 40 boundary becomes left+3, bottom+3,
      // 94 by 34. The check is strict, so a 6 by 40 boundary with inset 3 takes the else branch.
      if ( borderWidth * 2 < boundary.Width() &&
            borderWidth * 2 < boundary.Height() )
      {
        boundary = Rectangle.Create( boundary.Left() + borderWidth,
                       boundary.Bottom() + borderWidth,
                         boundary.Width() - borderWidth * 2,
                         boundary.Height() - borderWidth * 2 );
      }
      else
      {
        // When twice the inset reaches the width or height, a zero-size rectangle at the inset
        // corner is returned instead of one with a negative size.
        boundary = Rectangle.Create( boundary.Left() + borderWidth,
                       boundary.Bottom() + borderWidth,
                       0,
                       0 );
      }

      return boundary;
    }

    /// <summary>
    /// Get the NM (name) attribute of the annotation
    /// </summary>
    public NameToken GetLabel()
    {
      // The resolved /NM is cast to Symbol, so a missing /NM passes null to NameToken rather than
      // throwing at the cast.
      return new NameToken( ( Symbol )DictionaryChain.GetResolvedValue( this.GetDictionary(),
                       Symbol.NM,
                       true,
                       new ValueKind[]
                        {
                          ValueKind.Name
                        }) );
    }

    /// <summary>
    /// Set the NM (name) attribute of the annotation
    /// </summary>
    public void SetLabel( NameToken label )
    {
      // A null or empty label removes /NM instead of storing an empty name.
      if ( string.IsNullOrEmpty( label.GetValue() ) )
      {
        this.GetDictionary().Remove( Symbol.NM );
      }
      else
      {
        this.GetDictionary()[ Symbol.NM ] = Symbol.FromText( label.GetValue() );
      }
    }

    /// <summary>
    /// Get the normal appearance of this annotation
    /// </summary>
    public ShapeFeature GetNormalAppearance() => this.GetAppearanceFor( AppearanceKind.Normal, this.GetNormalStateName() );

    private NameToken GetNormalStateName()
    {
      HashDictionary appearances = this.GetOrCreateSubDictionary( false );
      // When /AP is missing or /AP /N is a single stream, there are no named states, so the
      // default NameToken is returned. That matches the default-named pair that
      // GetAppearanceEntries builds for a single stream.
      if ( appearances == null ||
           DictionaryChain.GetResolvedValue( appearances, Symbol.N, true, new[] { ValueKind.Stream } ) != null )
      {
        return default(NameToken);
      }

      // Otherwise the current state name comes from /AS in the annotation dictionary; for example,
      // /AS /On selects /AP /N /On.
      return new NameToken( ( Symbol )DictionaryChain.GetResolvedValue( this.GetDictionary(),
                       Symbol.FromText( "AS" ),
                       true,
                       new[] { ValueKind.Name } ) );
    }

    /// <summary>
    /// Creates a array of keyValuePair of Name and appearance stream of
    /// annotation based on the AppearanceState given as input
    /// </summary>
    /// <param name="appearanceState">Appearance State Enum type</param>
    /// <returns>Array of keyValuePair of the Name and appearance stream.</returns>
    public ICollection<KeyValuePair<NameToken, ShapeFeature>> GetAppearanceEntries( AppearanceKind appearanceState )
    {
      // An AppearanceKind other than Normal, Rollover or Down leaves the key as Symbol.Empty.
      Symbol key = Symbol.Empty;
      switch ( appearanceState )
      {
        case AppearanceKind.Normal:
          key = Symbol.N;
          break;

        case AppearanceKind.Rollover:
          key = Symbol.R;
          break;

        case AppearanceKind.Down:
          key = Symbol.D;
          break;
      }

      HashDictionary appearances = this.GetOrCreateSubDictionary( false );
      // The lookup passes false, so reading never adds an /AP entry.
      VisitableNode entry = appearances == null ? null : DictionaryChain.GetResolvedValue( appearances, key, true, new[]
        {
            ValueKind.Dictionary,
            ValueKind.Stream
        } );

      // A single stream under the key is reported as one pair with the default name.
      if ( entry is PdfStreamObject stream )
      {
        return Array.AsReadOnly(  new[]
        {
          new KeyValuePair<NameToken, ShapeFeature>(default(NameToken), ShapeFeature.Create( stream ))
        });
      }

      if ( entry is HashDictionary states )
      {
        // For a state dictionary, entries whose value does not resolve to a stream through
        // CanMerge are skipped; /N << /On stream /Off 5 >> gives one pair, named On.
        return Array.AsReadOnly( states.Where( state => state.Value().CanMerge() is PdfStreamObject ).Select( state => new KeyValuePair<NameToken, ShapeFeature>( new NameToken( state.Key() ), ShapeFeature.Create( (PdfStreamObject)state.Value().CanMerge() ) ) ).ToArray() );
      }
        // A missing /AP, a missing key, or a value of another kind gives an empty read-only
        // collection.
        return Array.AsReadOnly(Array.Empty<KeyValuePair<NameToken, ShapeFeature>>());
    }

    /// <summary>
    /// Get the specified appearance of this annotation corresponding to
    /// an appearance state (AP/D, AP/R, AP/N)
    /// </summary>
    /// <param name="appearanceState">State of form</param>
    /// <param name="appearanceStateName">Name under appearance dict</param>
    public ShapeFeature GetAppearanceFor( AppearanceKind appearanceState,
                                      NameToken appearanceStateName )
    {
          // Pairs are matched by NameToken equality and the first match is returned, or null when
          // none matches. The default name matches the pair built for a single stream.
          return this.GetAppearanceEntries( appearanceState ).Where( pair =>
          {
              return pair.Key == appearanceStateName;
          }).Select(p => p.Value)
              .FirstOrDefault();
    }

    /// <summary>
    /// Creates a new Array and assigns the key-value pairs to the appearance stream dictionary.
    /// </summary>
    /// <param name="appearanceState">Appearance state</param>
    /// <param name="values">Array of KeyValuePair containing the appearance state name and paired
    /// appearance streams.</param>
    public void SetAppearanceEntries( AppearanceKind appearanceState,
                                    ICollection<KeyValuePair<NameToken, ShapeFeature>> values )
    {
      // A null or empty collection removes the whole entry for that appearance kind, through the
      // unnamed removal path of SetAppearanceEntry.
      if ( values == null ||
           values.Count == 0 )
      {
        this.SetAppearanceEntry( appearanceState,
                default(NameToken),
                null );
      }
      else
      {
        // Entries are applied one at a time, so existing named states not in values stay. An entry
        // with an empty name stores a bare stream, and a later named entry then replaces that
        // stream with a new state dictionary.
        foreach ( KeyValuePair<NameToken, ShapeFeature> value in values )
        {
            this.SetAppearanceEntry(appearanceState, value.Key, value.Value);
        }
      }
    }

    /// <summary>
    /// Set the specified appearance stream for this annotation.
    /// </summary>
    /// <param name="appearanceState">State of AP stream e.g. Down</param>
    /// <param name="appearanceStateName">Name under appearance dict</param>
    /// <param name="value">Form x-object for appearance</param>
    public void SetAppearanceEntry( AppearanceKind appearanceState,
                                    NameToken appearanceStateName,
                                    ShapeFeature value )
    {
        // /AP is always created, so even a removal call leaves an /AP dictionary behind.
        HashDictionary appearances = this.GetOrCreateSubDictionary( true );

        Symbol key;
        switch ( appearanceState )
        {
          case AppearanceKind.Rollover:
              key = Symbol.R;
              break;

          case AppearanceKind.Down:
              key = Symbol.D;
              break;

          // Normal and any unlisted kind map to /N here, whereas GetAppearanceEntries maps
          // unlisted kinds to an empty key.
          default:
              key = Symbol.N;
              break;
        }

        // An empty state name addresses the key itself: null removes it, and otherwise the value
        // is stored directly as a read-only stream, replacing any state dictionary.
        if ( string.IsNullOrEmpty( appearanceStateName.GetValue() ) )
        {
            if ( value == null )
            {
                // remove
                appearances.Remove( key );
            }
            else
            {
                // set value
                appearances[ key ] = ElementExtensions2.AsYhElement( ( DeferredBase )value )
                                .GetEmpty()
                                .WithReadOnly( true );
            }

            return;
        }


        // No kind filter is given, so the existing value may be a stream, a dictionary or anything
        // else.
        VisitableNode existing = DictionaryChain.GetResolvedValue( appearances, key, true, Array.Empty<ValueKind>() );
        if ( value == null )
        {
            if ( existing == null )
            {
                return;
            }

            // Removing a named state leaves the state dictionary under the key even when it
            // becomes empty.
            if ( existing is HashDictionary oldStates )
            {
                // remove state
                oldStates.Remove( Symbol.FromText( appearanceStateName.GetValue() ) );
                return;
            }

            // If the key holds anything other than a dictionary, such as a bare stream, removing a
            // named state removes the whole key.
            appearances.Remove( key );
            return;
        }

        // A non-dictionary value, such as a bare stream, is replaced by a new state dictionary
        // holding only this state.
        HashDictionary states = existing as HashDictionary;
        if ( states == null )
        {
            // Create dict
            states = HashDictionary.CreateDefault();
            appearances[ key ] = states;
        }

        // add state
        states[ Symbol.FromText( appearanceStateName.GetValue() ) ] = ElementExtensions2.AsYhElement( ( DeferredBase )value )
                                          .GetEmpty()
                                          .WithReadOnly( true );
    }

    /// <summary>
    /// Set the normal appearance for this annotation
    /// </summary>
    public void SetNormalAppearance( ShapeFeature appearance )
    {
      // The annotation's /NM label serves as the state name. When its value is null or empty, /AP
      // /N receives the stream directly.
      this.SetAppearanceEntry( AppearanceKind.Normal,
              this.GetLabel(),
              appearance );
    }

    /// <summary>
    /// Causes this annotation to be added to the page annotation collection
    /// </summary>
    public void Attach()
    {
      // The document comes from ValidateWritable on the resolved store. A null document leaves
      // nothing to attach to, and the call does nothing.
      Document4 document = ( ( ClonableNode )( ( DeferredBase )this.GetStore() ).GetOrCreateResult() ).ValidateWritable();
      if ( document == null )
      {
        return;
      }

      // Attaching the current annotation again is a no-op, so setters can call Attach on every
      // edit.
      if ( document.GetWriter() == this )
      {
        return;
      }

      // The document holds one current annotation through GetWriter and SetWriter. A previous one
      // is detached first, which also discards its store.
      document.GetWriter()
        ?.Detach();

      document.SetWriter( this );
    }

    /// <summary>
    /// Removes this annotation from the page annotation collection
    /// </summary>
    public void Detach()
    {
      Document4 document = ( ( ClonableNode )( ( DeferredBase )this.GetStore() ).GetOrCreateResult() ).ValidateWritable();

      // Only the current annotation detaches; for any other, the call returns without changes and
      // its store is kept.
      if ( document.GetWriter() != this )
      {
        return;
      }

      document.SetWriter( default(AnnotationBase) );
      // The store is discarded only after the document's slot has been cleared.
      this.GetStore()
          .Discard();
    }

    /// <summary>
    /// Removes this annotation from the page's annotation collection and disposes it
    /// </summary>
    public void Release()
    {
      Document4 document = ( ( ClonableNode )( ( DeferredBase )this.GetStore() ).GetOrCreateResult() ).ValidateWritable();

      // Release clears the slot only if this annotation is current, but discards the store in
      // every case, whereas Detach leaves a non-current annotation's store alone.
      if ( document.GetWriter() == this )
      {
        document.SetWriter( default(AnnotationBase) );
      }

      this.GetStore()
          .Discard();
    }
}
