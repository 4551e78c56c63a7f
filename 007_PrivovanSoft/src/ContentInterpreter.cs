/*
 * Interprets a content stream. Run reads one operator symbol at a time, together with its
 * operands, looks the symbol up in a static table and calls the matching operation, which changes
 * the interpreter's shared state. That state has several parts: a stack of ElementProperties whose
 * top is the current state, a text matrix and a text line matrix, a path being built with its
 * current point, and the current group that finished items are appended to. Path operations grow
 * currentPath. The painting operations stamp it with the current state, attach it to the group and
 * usually clear it. Save and restore push and pop a state and move into and out of a nested
 * ChartLayout group.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class ContentInterpreter
{
    /// <summary>
    /// Each operation object is shared through the static table by every interpreter. It keeps no
    /// per-run data beyond readonly references to other operations, so everything it changes lives
    /// on the interpreter argument.
    /// </summary>
    private interface IOperation
    {
        /// <summary>
        /// Most implementations index and cast operands directly without checking the count, so the
        /// caller must supply the number and types they expect; a short or mistyped list throws.
        /// NegateAdvance ignores the list, and MoveThenDraw relies on that by passing null to it.
        /// </summary>
        void Execute(ContentInterpreter interpreter, List<VisitableNode> operands);
    }

    private sealed class SetLineWidth : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Only a width of exactly zero is replaced, by 0.75. Any other value, negative
            // included, is stored as given: 0 stores 0.75, 2 stores 2.
            var width = (NumericValue)operands[0];
            interpreter.CurrentState().u.dxy = ((width.GetEmpty() == 0d) ? NumericValue.FromDouble(0.75d) : width);
        }
    }

    private sealed class SetFontFill : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().u.dxz = (IntegerValue)operands[0];
        }
    }

    private sealed class SetFontName : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().u.dya = (IntegerValue)operands[0];
        }
    }

    private sealed class SetStrokeColor : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().u.dyb = (NumericValue)operands[0];
        }
    }

    private sealed class SetTextMatrix : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Any count other than two leaves the state untouched. No error is raised.
            if (operands.Count != 2) return;
            // The stored value is a new two-element list: the array operand as its first element
            // and the phase as its second.
            var dash = NodeList2.GetEmpty();
            dash.Add((NodeList2)operands[0]);
            var phase = (NumericValue)operands[1];
            // A negative phase is clamped to zero. Operands ([3 2], -1) store [[3 2], 0], while
            // ([3 2], 4) store [[3 2], 4].
            dash.Add((phase.GetEmpty() < 0d) ? NumericValue.Zero : phase);
            interpreter.CurrentState().u.dyc = dash;
        }
    }

    private sealed class SetLineJoin : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().u.dyd = (Symbol)operands[0];
        }
    }

    private sealed class SetAlpha : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().u.dye = (NumericValue)operands[0];
        }
    }

    private sealed class ApplyOperands : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Operand 0 names a parameter set in the registry. An unknown name changes nothing.
            var parameters = interpreter.registry.Find((Symbol)operands[0]);
            if (parameters == null) return;
            var state = interpreter.CurrentState();
            using (var entries = parameters.GetEntryEnumerator())
            {
                while (entries.MoveNext())
                {
                    var entry = entries.Current;
                    // Only keys found in ChangeSet.dxx are applied. Each maps to a pair whose
                    // second item writes the entry's value into the state's u. Keys not in the
                    // table are skipped silently, so a set with no known keys is a no-op.
                    if (ChangeSet.dxx.TryGetValue(entry.Key(), out var accessor))
                    {
                        accessor.Item2(state.u, entry.Value());
                    }
                }
            }
        }
    }

    private sealed class SaveState : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // A new child group is created and appended to the current group, then becomes
            // current. Everything drawn until the matching restore therefore lands inside it, and
            // it is stamped with the current state's Z() result.
            var group = new ChartLayout(interpreter.GetContext(), null);
            group.State(interpreter.CurrentState().Z());
            interpreter.currentGroup.Key().AddLast(group);
            interpreter.currentGroup = group;
            var state = interpreter.CurrentState().Z();
            state.I = Matrix2D.Identity();
            interpreter.stateStack.Push(state);
        }
    }

    private sealed class RestoreState : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The bottom entry, the initialState pushed by Run, is never popped, so CurrentState
            // always has a top to return. A restore with no matching save is simply ignored.
            if (interpreter.stateStack.Count <= 1) return;
            interpreter.stateStack.Pop();
            // Climbs to the owner of the current group in step with the pop. Save and restore must
            // stay paired for group depth and stack depth to match.
            interpreter.currentGroup = interpreter.currentGroup.Content().GetOwner();
        }
    }

    private sealed class ConcatenateCtm : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            var state = interpreter.CurrentState();
            // The six operands are taken in order as the six matrix values. Each operand must be a
            // NumericValue.
            var matrix = new Matrix2D(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty(), ((NumericValue)operands[4]).GetEmpty(), ((NumericValue)operands[5]).GetEmpty());
            // The new matrix goes on the left of the existing I. Matrix products don't commute, so
            // swapping the order would change every later placement at this level.
            state.I = matrix * state.I;
        }
    }

    private sealed class AddSmoothCurve : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The path object is created lazily by the first construction operation that needs it.
            if (interpreter.currentPath == null)
            {
                interpreter.currentPath = new PathBuilder4(interpreter.GetContext());
            }

            // When the path has no subpaths yet, one is started by passing default(PageSize) to Z.
            if (interpreter.currentPath.Z().Count == 0)
            {
                interpreter.currentPath.Z(default(PageSize));
            }

            // The current point serves as the first control point, so this form takes only four
            // operands: the second control point (0,1) and the end point (2,3). With current point
            // (10,10) and operands 20 30 40 50, the curve runs from control (10,10) through
            // control (20,30) to end (40,50).
            interpreter.currentPath.Z(interpreter.currentPoint.GetWidth(), interpreter.currentPoint.GetHeight(), ((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(),
                ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty());
            // The end point becomes the new current point, (40,50) in the example above.
            interpreter.currentPoint = new PageSize(((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty());
        }
    }

    private sealed class MeasureTextWidth : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // A missing operand, or a string whose jlg() is zero, emits nothing and leaves the
            // text matrix where it is.
            if (operands.Count == 0) return;
            var text = (StringValue)operands[0];
            if (text.jlg() == 0) return;
            // The run is placed with the text matrix as it stands before this string's advance. It
            // is stamped with the current state.
            var run = new PathLengthTable(interpreter.GetContext(), GlyphRun.Z(text));

            run.SetFormat(interpreter.textMatrix);
            run.State(interpreter.CurrentState().Z());

            // The run's style settings supply the font and its size. Without a font the run is
            // dropped before being appended, and the text matrix does not move.
            var settings = run.GetStyleAccessor().kkq();
            var fontSize = default(double);
            var font = settings.ReadTextSource(out fontSize);
            if (font == null) return;

            interpreter.currentGroup.Key().AddLast(run);

            // Sizes below 1, including zero or negative, are raised to 1. This affects only the
            // advance computed here, not what the run stores.
            fontSize = Math.Max(1d, fontSize);
            var advance = 0d;
            // Advance per token is (Width × fontSize + GetSpacing() + GetOffset() when the token
            // is a space run) × GetWidth(). For example, Width 0.5, fontSize 12, GetSpacing 1, no
            // space run and GetWidth 1 give 7, and two such tokens give 14.
            foreach (var token in font.Parse(text))
            {
                var spacing = token.IsSpaceRun() ? settings.GetOffset() : 0d;
                advance += (token.Width() * fontSize + settings.GetSpacing() + spacing) * settings.GetWidth();
            }

            // Only the text matrix moves. textLineMatrix keeps the start of the line, so a later
            // line move is measured from the line start, not from where this text ended.
            interpreter.textMatrix.Translate(advance, 0d);
        }
    }

    private sealed class MoveThenDraw : IOperation
    {
        /// <summary>
        /// Shared instance of the next-line operation, which moves the line start down by the
        /// stored line step.
        /// </summary>
        private readonly NegateAdvance nextLine;

        /// <summary>
        /// Shared instance used to place the string once the line has moved.
        /// </summary>
        private readonly MeasureTextWidth showText;

        public MoveThenDraw(NegateAdvance nextLine, MeasureTextWidth showText)
        {
            this.nextLine = nextLine;
            this.showText = showText;
        }

        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Moves to the next line first, so the string is placed at the new line start.
            // NegateAdvance ignores its operands, so null is passed.
            this.nextLine.Execute(interpreter, null);
            this.showText.Execute(interpreter, operands);
        }
    }

    private sealed class SetTransform : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            var matrix = new Matrix2D(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty(), ((NumericValue)operands[4]).GetEmpty(), ((NumericValue)operands[5]).GetEmpty());
            // Both matrices are replaced by the same six-value matrix, not concatenated. Any
            // earlier line position and text advance are discarded.
            interpreter.textLineMatrix = matrix;
            interpreter.textMatrix = interpreter.textLineMatrix;
        }
    }

    private sealed class ConcatenateMatrix : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The translation is applied on the left of textLineMatrix, so the move is relative to
            // the current line start and not to the end of earlier text. With an unscaled line
            // matrix at (100,700), operands 0 -14 put both matrices at (100,686).
            interpreter.textMatrix = Matrix2D.CreateTranslation(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty()) * interpreter.textLineMatrix;
            // The moved matrix also becomes the new line start, so successive line moves
            // accumulate.
            interpreter.textLineMatrix = interpreter.textMatrix;
        }
    }

    private sealed class AddScaledLine : IOperation
    {
        /// <summary>
        /// Shared move operation. It runs second, after the line step has been stored.
        /// </summary>
        private readonly ConcatenateMatrix translate;

        /// <summary>
        /// Shared setter for the state's t, which NegateAdvance later reads as the line step.
        /// </summary>
        private readonly SetTextRise setLeading;

        public AddScaledLine(ConcatenateMatrix translate, SetTextRise setLeading)
        {
            this.translate = translate;
            this.setLeading = setLeading;
        }

        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The negated second operand becomes the stored line step. Operands 0 -14 store t =
            // 14.
            var list = new List<VisitableNode>(1)
            {
                NumericValue.FromDouble(-((NumericValue)operands[1]).GetEmpty())
            };
            this.setLeading.Execute(interpreter, list);
            // Then performs the same relative move with the original operands. A later next-line
            // operation repeats the -14 step without needing operands.
            this.translate.Execute(interpreter, operands);
        }
    }

    private sealed class NegateAdvance : IOperation
    {
        private readonly ConcatenateMatrix translate;

        public NegateAdvance(ConcatenateMatrix translate)
        {
            this.translate = translate;
        }

        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Falls back to the t of ElementProperties.gzk when the current state has none set.
            var leading = (interpreter.CurrentState().t ?? ElementProperties.gzk.t).GetEmpty();
            // The move is (0, -t): with t = 14 the line start drops by 14 units before any text is
            // placed.
            var list = new List<VisitableNode>(2)
            {
                NumericValue.Zero,
                NumericValue.FromDouble(-leading)
            };
            this.translate.Execute(interpreter, list);
        }
    }

    private sealed class EmitEmptyFrame : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Appends an end entry with a null second argument to the current group's list. It
            // reads no operands and touches no state.
            interpreter.currentGroup.Key().AddEnd(null);
        }
    }

    private sealed class EndShapeWithFill : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // An absent or empty path makes this a no-op. That guard is shared by every painting
            // operation.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            // The path is stamped with the state at painting time, so color or width changes made
            // later don't reach it.
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().k = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().m = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.Z();
            // A path whose Content() is already set is not appended again. currentPath is then
            // cleared, so the next construction operation starts a fresh PathBuilder4.
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class ResetAccumulators : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Both text matrices return to identity, so text placed next starts at the origin
            // unless a line move or SetTransform follows.
            interpreter.textMatrix = Matrix2D.Identity();
            interpreter.textLineMatrix = Matrix2D.Identity();
        }
    }

    private sealed class EndFilledPath : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Same sequence as the other painting operations, but this one sets only k.
            // EndShapeWithFill also sets m and gives O the Z() value.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().k = BooleanValue.u();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class ApplyThreeOperations : IOperation
    {
        /// <summary>
        /// Shared setter for the state's b, applied before the text so it affects this string.
        /// </summary>
        private readonly SetOpacity setOpacity;

        /// <summary>
        /// Shared setter for the state's U, also applied before the text.
        /// </summary>
        private readonly SetSpacing setSpacing;

        /// <summary>
        /// Shared next-line-then-text operation, run last.
        /// </summary>
        private readonly MoveThenDraw moveThenDraw;

        public ApplyThreeOperations(SetOpacity setOpacity, SetSpacing setSpacing, MoveThenDraw moveThenDraw)
        {
            this.setOpacity = setOpacity;
            this.setSpacing = setSpacing;
            this.moveThenDraw = moveThenDraw;
        }

        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Each delegated call gets its own one-element list because those operations read only
            // index 0. Operand 0 goes to SetOpacity, operand 1 to SetSpacing and operand 2, which
            // must be a StringValue, to MoveThenDraw.
            var list2 = new List<VisitableNode>(1)
            {
                (NumericValue)operands[0]
            };
            this.setOpacity.Execute(interpreter, list2);
            var list3 = new List<VisitableNode>(1)
            {
                (NumericValue)operands[1]
            };
            this.setSpacing.Execute(interpreter, list3);
            var list4 = new List<VisitableNode>(1)
            {
                (StringValue)operands[2]
            };
            // Runs last, so the two values set just above already apply when the line moves and
            // the string is placed.
            this.moveThenDraw.Execute(interpreter, list4);
        }
    }

    private sealed class MeasureTextArray : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // A missing operand or an empty array emits nothing and leaves the text matrix
            // unchanged.
            if (operands.Count == 0) return;
            var items = (NodeList2)operands[0];
            if (items.Count == 0) return;
            var run = new PathLengthTable(interpreter.GetContext(), GlyphRun.Z(items));

            run.SetFormat(interpreter.textMatrix);
            run.State(interpreter.CurrentState().Z());

            var settings = run.GetStyleAccessor().kkq();
            var fontSize = default(double);
            var font = settings.ReadTextSource(out fontSize);
            // Without a font the run is neither appended nor advanced, matching the single-string
            // form.
            if (font == null) return;

            interpreter.currentGroup.Key().AddLast(run);

            // As in the single-string form, the size used for advancing is at least 1.
            fontSize = Math.Max(1d, fontSize);
            var advance = 0d;
            // Items that are neither strings nor numbers are skipped. They add nothing to the
            // advance.
            foreach (var item in items)
            {
                var text = item as StringValue;
                if (text != null)
                {
                    // Strings advance per token exactly as in MeasureTextWidth.
                    foreach (var token in font.Parse(text))
                    {
                        var spacing = token.IsSpaceRun() ? settings.GetOffset() : 0d;
                        advance += (token.Width() * fontSize + settings.GetSpacing() + spacing) * settings.GetWidth();
                    }

                    continue;
                }

                var adjustment = item as NumericValue;
                if (adjustment != null)
                {
                    // A number moves the position back by value/1000 of the font size, scaled by
                    // GetWidth(). With fontSize 10 and GetWidth 1, an adjustment of 250 adds -2.5
                    // and an adjustment of -500 adds 5.
                    advance += -adjustment.GetEmpty() / 1000d * fontSize * settings.GetWidth();
                }
            }

            // The summed advance of the whole array moves only textMatrix, leaving the line start
            // in place.
            interpreter.textMatrix.Translate(advance, 0d);
        }
    }

    private sealed class SetFillColor : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // An empty operand list leaves C unchanged.
            if (operands.Count == 0) return;
            // The color space comes from the current C or, when C has no value, from
            // ElementProperties.gzk.C.
            var colorSpace = interpreter.CurrentState().C.GetValueOrDefault(ElementProperties.gzk.C.Value).Z();
            if (colorSpace.fIFgZ() == ColorSpaceKind2.Pattern)
            {
                // In a pattern space the last operand must be a Symbol naming an entry in the
                // registry's color state. If the name is missing or the lookup is null, C stays as
                // it was.
                var name = operands.LastOrDefault() as Symbol;
                if (name != null)
                {
                    var pattern = interpreter.registry.GetColorState()[name];
                    if (pattern != null)
                    {
                        // EdgeListValue patterns, and PageLayout2 patterns whose IsLandscape() is
                        // true, get an empty component array. Other patterns take the leading
                        // numeric operands.
                        if (pattern is EdgeListValue || ((PageLayout2)pattern).IsLandscape())
                        {
                            interpreter.CurrentState().C = new ColorValue(colorSpace, pattern, new double[0]);
                        }
                        else
                        {
                            // TakeWhile stops at the first non-number. For operands 0.2 0.4 0.6 /P
                            // the components are [0.2, 0.4, 0.6] and the name is left out.
                            interpreter.CurrentState().C = new ColorValue(colorSpace, pattern, operands.TakeWhile(operand => operand is NumericValue)
                                .Cast<NumericValue>().Select(value => value.GetEmpty()).ToArray());
                        }

                        return;
                    }
                }
            }
            else
            {
                // Outside a pattern space the leading numbers become the components, with no
                // pattern attached. Their count is not checked against the space.
                interpreter.CurrentState().C = new ColorValue(colorSpace, null, operands.TakeWhile(operand => operand is NumericValue)
                    .Cast<NumericValue>().Select(value => value.GetEmpty()).ToArray());
            }
        }
    }

    private sealed class EndStrokedPath : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Sets m to the u() value and O to the Z() value. This single instance serves two
            // operator symbols.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().m = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.Z();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class EndTextStroke : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Sets p and O to the u() value. No niu() call comes first.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().p = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.u();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }
        }
    }

    private sealed class EndPathWithStroke : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Before painting, the current point becomes jrg() of the last subpath and niu() is
            // called on the path. These are the same two steps StopSegment performs.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPoint = interpreter.currentPath.Z().Last().jrg();
            interpreter.currentPath.niu();
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().k = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().m = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.Z();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class EndFilledStroke : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Sets m and O to the u() value and leaves k unset.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().m = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.u();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class EndRectStroke : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            // Same pre-painting steps as EndPathWithStroke, but O gets the u() value here instead
            // of Z().
            interpreter.currentPoint = interpreter.currentPath.Z().Last().jrg();
            interpreter.currentPath.niu();
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().k = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().m = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.u();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class MoveTo : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Creates the path object if this is the first construction operation since the last
            // paint or discard.
            if (interpreter.currentPath == null)
            {
                interpreter.currentPath = new PathBuilder4(interpreter.GetContext());
            }

            // A previous subpath with no segments (jrf() empty) is removed, so consecutive moves
            // keep only the last start. Moving to (0,0) and then to (5,5) leaves a single subpath
            // starting at (5,5).
            if (interpreter.currentPath.Z().Count > 0 && interpreter.currentPath.Z().Last().jrf().Count == 0)
            {
                interpreter.currentPath.Z().RemoveAt(interpreter.currentPath.Z().Count - 1);
            }

            // The point becomes the current point and is passed to currentPath.Z. The curve and
            // line operations use that same call with default(PageSize) to seed an empty path.
            interpreter.currentPoint = new PageSize(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty());
            interpreter.currentPath.Z(interpreter.currentPoint);
        }
    }

    private sealed class AddRoundedRect : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Unlike the curve and line operations, this doesn't seed an empty path with a default
            // start. The shape is a complete subpath of its own.
            if (interpreter.currentPath == null)
                interpreter.currentPath = new PathBuilder4(interpreter.GetContext());
            // Operands are x, y, width and height. Only the origin becomes the current point, not
            // the far corner.
            var origin = new PageSize(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty());
            var width = ((NumericValue)operands[2]).GetEmpty();
            var height = ((NumericValue)operands[3]).GetEmpty();
            interpreter.currentPoint = origin;
            // edge.Z(true) is set on the new edge. With operands 10 20 30 40 the edge starts at
            // (10,20) and has segments to (40,20), (40,60) and (10,60).
            var edge = new Edge();
            edge.Z(origin);
            edge.Z(true);
            var item = edge;
            item.jrf().Add(new PathSegment(new PageSize(origin.GetWidth() + width, origin.GetHeight())));
            item.jrf().Add(new PathSegment(new PageSize(origin.GetWidth() + width, origin.GetHeight() + height)));
            item.jrf().Add(new PathSegment(new PageSize(origin.GetWidth(), origin.GetHeight() + height)));
            interpreter.currentPath.Z().Add(item);
        }
    }

    private sealed class AddCurveTo : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            if (interpreter.currentPath == null)
            {
                interpreter.currentPath = new PathBuilder4(interpreter.GetContext());
            }

            // An empty path gets a default start before the curve is added, as in the other curve
            // forms.
            if (interpreter.currentPath.Z().Count == 0)
            {
                interpreter.currentPath.Z(default(PageSize));
            }

            // Six operands: first control point (0,1), second control point (2,3) and end point
            // (4,5).
            interpreter.currentPath.Z(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty(), ((NumericValue)operands[4]).GetEmpty(),
                ((NumericValue)operands[5]).GetEmpty());
            // The end point becomes the current point so the next segment continues from it.
            interpreter.currentPoint = new PageSize(((NumericValue)operands[4]).GetEmpty(), ((NumericValue)operands[5]).GetEmpty());
        }
    }

    private sealed class AddRectangle : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            if (interpreter.currentPath == null)
            {
                interpreter.currentPath = new PathBuilder4(interpreter.GetContext());
            }

            if (interpreter.currentPath.Z().Count == 0)
            {
                interpreter.currentPath.Z(default(PageSize));
            }

            // Four operands, with the end point doubling as the second control point. Operands 1 2
            // 3 4 give control (1,2), control (3,4) and end (3,4).
            interpreter.currentPath.Z(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(),
                ((NumericValue)operands[3]).GetEmpty());
            interpreter.currentPoint = new PageSize(((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty());
        }
    }

    private sealed class ClosePolygon : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Runs jrg() and niu() as in StopSegment, then paints with only k set.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPoint = interpreter.currentPath.Z().Last().jrg();
            interpreter.currentPath.niu();
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().k = BooleanValue.u();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class StopSegment : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Does nothing when there is no path, when it is empty, or when the last subpath's
            // jrh() is true. Otherwise the current point moves to that subpath's jrg() and niu()
            // is called.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0 || interpreter.currentPath.Z().Last().jrh()) return;
            interpreter.currentPoint = interpreter.currentPath.Z().Last().jrg();
            interpreter.currentPath.niu();
        }
    }

    private sealed class EndFillStroke : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Sets k, m and O all to the u() value. It differs from EndRectStroke only in skipping
            // the jrg()/niu() step.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().k = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().m = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.u();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }

            interpreter.currentPath = null;
        }
    }

    private sealed class NoOpWithArgs : IOperation
    {
        /// <summary>
        /// The operator is recognized and its operands are consumed, but nothing changes.
        /// </summary>
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
        }
    }

    private sealed class SetStrokeColorSelectors : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // An empty operand list leaves y unchanged.
            if (operands.Count == 0) return;
            // Mirrors SetFillColor but reads and writes y, falling back to
            // ElementProperties.gzk.y.
            var colorSpace = interpreter.CurrentState().y.GetValueOrDefault(ElementProperties.gzk.y.Value).Z();
            if (colorSpace.fIFgZ() == ColorSpaceKind2.Pattern)
            {
                // The name lookup and its empty-component rule for EdgeListValue or IsLandscape()
                // patterns match SetFillColor exactly.
                var name = operands.LastOrDefault() as Symbol;
                if (name != null)
                {
                    var pattern = interpreter.registry.GetColorState()[name];
                    if (pattern != null)
                    {
                        if (pattern is EdgeListValue || ((PageLayout2)pattern).IsLandscape())
                        {
                            interpreter.CurrentState().y = new ColorValue(colorSpace, pattern, new double[0]);
                        }
                        else
                        {
                            interpreter.CurrentState().y = new ColorValue(colorSpace, pattern, operands.TakeWhile(operand => operand is NumericValue)
                                .Cast<NumericValue>().Select(value => value.GetEmpty()).ToArray());
                        }

                        return;
                    }
                }
            }
            else
            {
                // The leading numbers become stroke components, with no pattern attached.
                interpreter.CurrentState().y = new ColorValue(colorSpace, null, operands.TakeWhile(operand => operand is NumericValue)
                    .Cast<NumericValue>().Select(value => value.GetEmpty()).ToArray());
            }
        }
    }

    private sealed class AddLabel : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Only operand 0 is used. Its name text, wrapped in Name2, goes to AddStart with a
            // null second argument.
            interpreter.currentGroup.Key().AddStart(new Name2(((Symbol)operands[0]).GetEmpty()), null);
        }
    }

    private sealed class AddPointMarker : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            FlagWrapper properties;
            // Operand 1 is either an inline dictionary node, used directly, or a name looked up in
            // the registry's image state.
            var node = operands[1] as TreeNodeBase;
            if (node != null)
            {
                properties = FlagWrapper.Wrap(node);
            }
            else if (!interpreter.registry.GetImageState().b((Symbol)operands[1], out properties))
            {
                // A name not found in the image state gets an empty default dictionary, so a
                // marker is still appended.
                properties = FlagWrapper.Wrap(HashDictionary.CreateDefault());
            }

            // The marker has ContainerKind.Point and carries operand 0's name. It is not stamped
            // with the current state.
            var marker = new ContainerState(interpreter.GetContext(), ContainerKind.Point, new Name2(((Symbol)operands[0]).GetEmpty()), properties);
            interpreter.currentGroup.Key().AddLast(marker);
        }
    }

    private sealed class AddTextPrint : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            var list = interpreter.currentGroup.Key();
            // Reads from the same ContentStreamReader Run is looping on, passing this interpreter.
            // The image is built with true, whereas DrawXObject uses false for a named image
            // resource.
            var image = new ImagePage(interpreter.GetContext(), true, interpreter.reader.ParseInlineImage(interpreter));
            image.State(interpreter.CurrentState().Z());
            list.AddLast(image);
        }
    }

    private sealed class DiscardPath : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Drops the path without painting anything. currentPath is nulled only when it holds
            // at least one subpath.
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            interpreter.currentPath = null;
        }
    }

    private sealed class AddPoint : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            if (interpreter.currentPath == null)
            {
                interpreter.currentPath = new PathBuilder4(interpreter.GetContext());
            }

            // Seeds an empty path with a default start, as the curve operations do.
            if (interpreter.currentPath.Z().Count == 0)
            {
                interpreter.currentPath.Z(default(PageSize));
            }

            // The point becomes the current point before being passed to currentPath.u.
            interpreter.currentPoint = new PageSize(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty());
            interpreter.currentPath.u(interpreter.currentPoint);
        }
    }

    private sealed class SetTextColor : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Three components are passed to ColorValue.Z and stored in y.
            interpreter.CurrentState().y = ColorValue.Z(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty());
        }
    }

    private sealed class SetFillColorRgb : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The same three-component form as SetTextColor, but written to C.
            interpreter.CurrentState().C = ColorValue.Z(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty());
        }
    }

    private sealed class NoOp : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
        }
    }

    private sealed class SetDashOffset : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // A single component is passed to ColorValue.Z and stored in C, whatever the previous
            // color space was.
            interpreter.CurrentState().C = ColorValue.Z(((NumericValue)operands[0]).GetEmpty());
        }
    }

    private sealed class SetDashPattern : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // An empty list leaves C unchanged.
            if (operands.Count == 0) return;
            var colorSpace = interpreter.CurrentState().C.GetValueOrDefault(ElementProperties.gzk.C.Value).Z();
            // Every operand must be a NumericValue, because Cast throws on anything else. The
            // color space is kept and only the components are replaced.
            interpreter.CurrentState().C = new ColorValue(colorSpace, null, operands.Cast<NumericValue>()
                .Select(value => value.GetEmpty()).ToArray());
        }
    }

    private sealed class ResetPosition : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Both text matrices return to identity, the same result as ResetAccumulators.
            interpreter.textMatrix = Matrix2D.Identity();
            interpreter.textLineMatrix = Matrix2D.Identity();
        }
    }

    private sealed class SetStrokeDashPattern : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            if (operands.Count == 0) return;
            var colorSpace = interpreter.CurrentState().y.GetValueOrDefault(ElementProperties.gzk.y.Value).Z();
            // Same rule as SetDashPattern, applied to y: all operands must be numbers, and the
            // space is kept.
            interpreter.CurrentState().y = new ColorValue(colorSpace, null, operands.Cast<NumericValue>()
                .Select(value => value.GetEmpty()).ToArray());
        }
    }

    private sealed class SetStrokeFromResource : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // LookupValue tries TypedValue.FromKind first and the registry's text state second. A
            // null result leaves y unchanged.
            var colorSpace = interpreter.LookupValue((Symbol)operands[0]);
            if (colorSpace != null)
            {
                interpreter.CurrentState().y = colorSpace.fIFgZ();
            }
        }
    }

    private sealed class AddNameReference : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Operand 0's name, wrapped in Name2, is handed to AddPoint with a null second
            // argument.
            interpreter.currentGroup.Key().AddPoint(new Name2(((Symbol)operands[0]).GetEmpty()), null);
        }
    }

    private sealed class DrawXObject : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The name is resolved in the registry's pen state. An unresolved name draws nothing.
            var drawable = interpreter.registry.GetPenState()[(Symbol)operands[0]];
            if (drawable == null) return;
            var image = drawable as ImageResource;
            // An ImageResource becomes an ImagePage built with false. Any other resolved object
            // becomes a LinkedShape, and both are stamped with the current state.
            if (image != null)
            {
                var list = interpreter.currentGroup.Key();
                var page = new ImagePage(interpreter.GetContext(), false, image);
                page.State(interpreter.CurrentState().Z());
                list.AddLast(page);
                return;
            }

            var list2 = interpreter.currentGroup.Key();
            var shape = new LinkedShape(interpreter.GetContext(), drawable);
            shape.State(interpreter.CurrentState().Z());
            list2.AddLast(shape);
        }
    }

    private sealed class DrawImage : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The name is resolved in the registry's brush state. A hit becomes a
            // FontContainerItem stamped with the current state.
            var feature = interpreter.registry.GetBrushState()[(Symbol)operands[0]];
            if (feature == null) return;
            var list = interpreter.currentGroup.Key();
            var item = new FontContainerItem(interpreter.GetContext(), feature);
            item.State(interpreter.CurrentState().Z());
            list.AddLast(item);
        }
    }

    private sealed class AddStartMarker : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Same property rules as AddPointMarker: an inline node is used directly, a registry
            // name is looked up, and an unknown name gets an empty default.
            FlagWrapper properties;
            var node = operands[1] as TreeNodeBase;
            if (node != null)
            {
                properties = FlagWrapper.Wrap(node);
            }
            else if (!interpreter.registry.GetImageState().b((Symbol)operands[1], out properties))
            {
                properties = FlagWrapper.Wrap(HashDictionary.CreateDefault());
            }

            // The marker has ContainerKind.Start and carries operand 0's name.
            var marker = new ContainerState(interpreter.GetContext(), ContainerKind.Start, new Name2(((Symbol)operands[0]).GetEmpty()), properties);
            interpreter.currentGroup.Key().AddLast(marker);
        }
    }

    private sealed class SetFillFromResource : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Same lookup as SetStrokeFromResource, but the fIFgZ() result is written to C.
            var colorSpace = interpreter.LookupValue((Symbol)operands[0]);
            if (colorSpace != null)
            {
                interpreter.CurrentState().C = colorSpace.fIFgZ();
            }
        }
    }

    private sealed class SetStrokeGray : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // One component, passed to ColorValue.Z, is stored in y.
            interpreter.CurrentState().y = ColorValue.Z(((NumericValue)operands[0]).GetEmpty());
        }
    }

    private sealed class SetCmykColor : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Four components are passed to ColorValue.Z and stored in C.
            interpreter.CurrentState().C = ColorValue.Z(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty());
        }
    }

    private sealed class SetStrokeCmyk : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // Four components are passed to ColorValue.Z and stored in y.
            interpreter.CurrentState().y = ColorValue.Z(((NumericValue)operands[0]).GetEmpty(), ((NumericValue)operands[1]).GetEmpty(), ((NumericValue)operands[2]).GetEmpty(), ((NumericValue)operands[3]).GetEmpty());
        }
    }

    private sealed class EndTextPath : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            if (interpreter.currentPath == null || interpreter.currentPath.Z().Count == 0) return;
            // Sets p to the u() value and O to the Z() value, with no niu() step first.
            interpreter.currentPath.State(interpreter.CurrentState().Z());
            ((StyledObject2)interpreter.currentPath).Key().p = BooleanValue.u();
            ((StyledObject2)interpreter.currentPath).Key().O = BooleanValue.Z();
            if (interpreter.currentPath.Content() == null)
            {
                interpreter.currentGroup.Key().AddLast(interpreter.currentPath);
            }
        }
    }

    private sealed class SetSpacing : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().U = (NumericValue)operands[0];
        }
    }

    private sealed class SetDensity : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // The operand is stored divided by 100, so 100 becomes 1.0 and 50 becomes 0.5.
            interpreter.CurrentState().D = NumericValue.FromDouble(((NumericValue)operands[0]).GetEmpty() / 100d);
        }
    }

    private sealed class SetFontResource : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // An unresolved font name, or one whose AsYhElement result is null, falls back to dka,
            // the default dictionary built in the constructor.
            var font = interpreter.registry.GetFontState()[(Symbol)operands[0]];
            var fontDictionary = ((font == null) ? null : ElementExtensions2.AsYhElement((DeferredBase)font)) ?? interpreter.dka;
            var size = (NumericValue)operands[1];
            var current = interpreter.CurrentState().u.dyf;
            // The pair is replaced only when the font differs by reference or the size differs by
            // Equals. Selecting the same font and size again keeps the existing list object.
            if (current == null || !ReferenceEquals(current[0], fontDictionary) || !size.Equals(current[1]))
            {
                var selected = NodeList2.GetEmpty();
                // The new pair holds the font dictionary, marked with WithReadOnly(true), followed
                // by the size operand.
                selected.Add(fontDictionary.WithReadOnly(true));
                selected.Add(size);
                interpreter.CurrentState().u.dyf = selected;
            }
        }
    }

    private sealed class SetFontFamily : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().M = (IntegerValue)operands[0];
        }
    }

    private sealed class SetCharacterSpacing : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().e = (NumericValue)operands[0];
        }
    }

    private sealed class SetOpacity : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            interpreter.CurrentState().b = (NumericValue)operands[0];
        }
    }

    private sealed class SetTextRise : IOperation
    {
        public void Execute(ContentInterpreter interpreter, List<VisitableNode> operands)
        {
            // t is what NegateAdvance reads as the line step. AddScaledLine also writes it,
            // through this same instance.
            interpreter.CurrentState().t = (NumericValue)operands[0];
        }
    }

    /// <summary>
    /// Built once by the static constructor and then only read by Run. Each operator symbol maps to
    /// one operation object.
    /// </summary>
    private static readonly Dictionary<Symbol, IOperation> operations;

    /// <summary>
    /// The stream reader. AddTextPrint also reads from it in the middle of the loop in Run.
    /// </summary>
    private ContentStreamReader reader;

    /// <summary>
    /// Receives every emitted item. SaveState moves it down to a new child group and RestoreState
    /// moves it back up to the owner.
    /// </summary>
    private ChartLayout currentGroup;

    /// <summary>
    /// Resolves resource names for fonts, colors, images, drawables and parameter sets. It comes
    /// from document.Options().
    /// </summary>
    private readonly Registry registry;

    /// <summary>
    /// Its top entry is the current state. The initialState that Run pushes stays at the bottom.
    /// </summary>
    private Stack<ElementProperties> stateStack;

    /// <summary>
    /// Where the next text is placed. Text operations advance it, and line moves reset it to the
    /// new line start.
    /// </summary>
    private Matrix2D textMatrix;

    /// <summary>
    /// Start of the current text line. Relative line moves are measured from it.
    /// </summary>
    private Matrix2D textLineMatrix;

    /// <summary>
    /// Null between paths. Construction operations create it lazily, and most painting operations,
    /// as well as DiscardPath, clear it.
    /// </summary>
    private PathBuilder4 currentPath;

    /// <summary>
    /// Last point reached by a move, line, curve or rectangle operation. AddSmoothCurve uses it as
    /// a control point.
    /// </summary>
    private PageSize currentPoint;

    /// <summary>
    /// Handed to every item this interpreter creates, through GetContext.
    /// </summary>
    private readonly Document4 context;

    private ContentInterpreter(ContentStreamReader reader, Document3 document)
    {
        // dka is the fallback font dictionary for SetFontResource. Three entries are set, and the
        // third value comes from EmbeddedStrings.
        this.dka = HashDictionary.CreateDefault();
        this.dka[Symbol.IU] = Symbol.aT;
        this.dka[Symbol.bw] = Symbol.xU;
        this.dka[Symbol.yh] = Symbol.FromText(EmbeddedStrings.GetString(-1351905833));
        this.reader = reader;
        this.stateStack = new Stack<ElementProperties>();
        // The document is the root group, so items drawn outside any save are appended to it
        // directly.
        this.currentGroup = document;
        this.registry = document.Options();
        this.context = ((LayoutNode3)document).Key();
    }

    static ContentInterpreter()
    {
        // Some instances are shared. EndStrokedPath serves two symbols, and SetSpacing,
        // SetOpacity, SetTextRise, ConcatenateMatrix and NegateAdvance are reused inside composite
        // operations, so changing one changes every operator built on it.
        operations = new Dictionary<Symbol, IOperation>();
        operations[Symbol.at] = new SetLineWidth();
        operations[Symbol.zt] = new SetFontFill();
        operations[Symbol.Bt] = new SetFontName();
        operations[Symbol.lt] = new SetStrokeColor();
        operations[Symbol.ot] = new SetTextMatrix();
        operations[Symbol.Z3] = new SetLineJoin();
        operations[Symbol.u3] = new SetAlpha();
        operations[Symbol.C3] = new ApplyOperands();
        operations[Symbol.et] = new SaveState();
        operations[Symbol.mt] = new RestoreState();
        operations[Symbol.kt] = new ConcatenateCtm();
        operations[Symbol.pt] = new MoveTo();
        operations[Symbol.Ot] = new AddPoint();
        operations[Symbol.It] = new AddCurveTo();
        operations[Symbol.dt] = new AddSmoothCurve();
        operations[Symbol.xt] = new AddRectangle();
        operations[Symbol.Et] = new StopSegment();
        operations[Symbol.vt] = new AddRoundedRect();
        operations[Symbol.Nt] = new EndFilledPath();
        operations[Symbol.Ht] = new ClosePolygon();
        EndStrokedPath endStroked = new EndStrokedPath();
        operations[Symbol.bt] = endStroked;
        operations[Symbol.qt] = endStroked;
        operations[Symbol.ct] = new EndFilledStroke();
        operations[Symbol.At] = new EndShapeWithFill();
        operations[Symbol.Xt] = new EndFillStroke();
        operations[Symbol.Pt] = new EndPathWithStroke();
        operations[Symbol.Gt] = new EndRectStroke();
        operations[Symbol.Ut] = new DiscardPath();
        operations[Symbol.Kt] = new EndTextPath();
        operations[Symbol.Tt] = new EndTextStroke();
        operations[Symbol.Jt] = new ResetAccumulators();
        operations[Symbol.gt] = new ResetPosition();
        SetSpacing setSpacing = new SetSpacing();
        operations[Symbol.nt] = setSpacing;
        SetOpacity setOpacity = new SetOpacity();
        operations[Symbol.Qt] = setOpacity;
        operations[Symbol.rt] = new SetDensity();
        SetTextRise setTextRise = new SetTextRise();
        operations[Symbol.ht] = setTextRise;
        operations[Symbol.jt] = new SetFontResource();
        operations[Symbol.it] = new SetFontFamily();
        operations[Symbol.Wt] = new SetCharacterSpacing();
        ConcatenateMatrix concatenate = new ConcatenateMatrix();
        operations[Symbol.Yt] = concatenate;
        operations[Symbol.st] = new AddScaledLine(concatenate, setTextRise);
        operations[Symbol.wt] = new SetTransform();
        NegateAdvance negateAdvance = new NegateAdvance(concatenate);
        operations[Symbol.Rt] = negateAdvance;
        MeasureTextWidth measure = new MeasureTextWidth();
        operations[Symbol.Ft] = new MeasureTextWidth();
        MoveThenDraw moveThenDraw = new MoveThenDraw(negateAdvance, measure);
        operations[Symbol.ft] = moveThenDraw;
        operations[Symbol.Lt] = new ApplyThreeOperations(setOpacity, setSpacing, moveThenDraw);
        operations[Symbol.Vt] = new MeasureTextArray();
        operations[Symbol.y3] = new SetFillFromResource();
        operations[Symbol.U3] = new SetStrokeFromResource();
        operations[Symbol.b3] = new SetDashPattern();
        operations[Symbol.D3] = new SetFillColor();
        operations[Symbol.t3] = new SetStrokeDashPattern();
        operations[Symbol.M3] = new SetStrokeColorSelectors();
        operations[Symbol.e3] = new SetDashOffset();
        operations[Symbol.m3] = new SetStrokeGray();
        operations[Symbol.k3] = new SetFillColorRgb();
        operations[Symbol.p3] = new SetTextColor();
        operations[Symbol.O3] = new SetCmykColor();
        operations[Symbol.I3] = new SetStrokeCmyk();
        operations[Symbol.d3] = new DrawImage();
        operations[Symbol.x3] = new AddTextPrint();
        operations[Symbol.N3] = new DrawXObject();
        operations[Symbol.q3] = new AddNameReference();
        operations[Symbol.c3] = new AddPointMarker();
        operations[Symbol.A3] = new AddLabel();
        operations[Symbol.X3] = new AddStartMarker();
        operations[Symbol.P3] = new EmitEmptyFrame();
        operations[Symbol.T3] = new NoOpWithArgs();
        operations[Symbol.J3] = new NoOp();
    }

    private ElementProperties CurrentState()
    {
        // Stack.Peek throws on an empty stack. Run pushes initialState before any operation runs,
        // and RestoreState never pops the last entry.
        return this.stateStack.Peek();
    }

    public Document4 GetContext()
    {
        return this.context;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TypedValue LookupValue(Symbol name)
    {
        // A result from TypedValue.FromKind takes precedence over an entry with the same name in
        // the registry's text state.
        return TypedValue.FromKind(name) ?? this.registry.GetTextState()[name];
    }

    public static void Run(Stream stream, Document3 document, ElementProperties initialState)
    {
        // A fresh reader and interpreter are built per call, so no path, matrix or group state
        // carries over between streams.
        var reader = new ContentStreamReader(stream);
        var interpreter = new ContentInterpreter(reader, document);
        // Must happen before the loop, because almost every operation calls CurrentState.
        interpreter.stateStack.Push(initialState);
        // One list is reused for every operator. It is passed to ReadOperands each time, and null
        // from ReadOperands ends the loop.
        var operands = new List<VisitableNode>();
        Symbol name;
        while ((name = reader.ReadOperands(operands)) != null)
        {
            IOperation operation;
            // Operators missing from the table are skipped without error, along with their
            // operands.
            if (operations.TryGetValue(name, out operation))
            {
                operation.Execute(interpreter, operands);
            }
        }
    }
}
