namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Enumerates shape types.
    /// </summary>
    internal enum Figure
    {
        /// <summary>
        /// Rectangle.
        /// </summary>
        Rectangle = 0,

        /// <summary>
        /// Round Rectangle.
        /// </summary>
        RoundRectangle,

        /// <summary>
        /// Ellipse.
        /// </summary>
        Ellipse,

        /// <summary>
        /// Diamond.
        /// </summary>
        Diamond,

        /// <summary>
        /// Triangle.
        /// </summary>
        IsoscelesTriangle,

        /// <summary>
        /// Right Triangle.
        /// </summary>
        RightTriangle,

        /// <summary>
        /// Parallelogram.
        /// </summary>
        Parallelogram,

        /// <summary>
        /// Trapezoid.
        /// </summary>
        Trapezoid,

        /// <summary>
        /// Hexagon.
        /// </summary>
        Hexagon,

        /// <summary>
        /// Octagon.
        /// </summary>
        Octagon,

        /// <summary>
        /// Plus.
        /// </summary>
        PlusSign, 

        /// <summary>
        /// Star (16 points).
        /// </summary>
        Star,

        /// <summary>
        /// Arrow.
        /// </summary>
        Arrow,

        /// <summary>
        /// Thick Arrow.
        /// </summary>
        ThickArrow,

        /// <summary>
        /// Pentagon flipped vertically. 
        /// </summary>
        HomePlate,

        /// <summary>
        /// Isometric Projection Up.
        /// </summary>
        Cube, 

        /// <summary>
        /// Speech Balloon.
        /// </summary>
        Balloon,

        /// <summary>
        /// Star with 32 points.
        /// </summary>
        Seal,

        /// <summary>
        /// Limited Arc with Sweep Angle of 180 Degrees.
        /// </summary>
        Arc,

        /// <summary>
        /// Line.
        /// </summary>
        Line,

        /// <summary>
        /// Square Bevel.
        /// </summary>
        Plaque,

        /// <summary>
        /// Can.
        /// </summary>
        Can, 

        /// <summary>
        /// Doughnut shape, a disc with a round hole cut out of its middle.
        /// </summary>
        Donut,

        /// <summary>
        /// WordArt 'Plain Text'
        /// </summary>
        TextSimple, 

        /// <summary>
        /// WordArt 'Stop Sign'
        /// </summary>
        TextOctagon, 

        /// <summary>
        /// WordArt 'Triangle Up'
        /// </summary>
        TextHexagon, 

        /// <summary>
        /// WordArt 'Chevron Up'
        /// </summary>
        TextCurve, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        TextWave, 

        /// <summary>
        /// WordArt 'Text Ring Outside'
        /// </summary>
        TextRing, 

        /// <summary>
        /// WordArt 'Arch Up Curve'
        /// </summary>
        TextOnCurve, 

        /// <summary>
        /// WordArt 'Text Ring Inside'
        /// </summary>
        TextOnRing, 
        
        /// <summary>
        /// Straight connector line joining two shapes with no bends.
        /// </summary>
        StraightConnector1,

        /// <summary>
        /// Right angle connector X pattern.
        /// </summary>
        BentConnector2,

        /// <summary>
        /// Right angle connector Z pattern with 50% adjust values.
        /// </summary>
        BentConnector3, 

        /// <summary>
        /// Right angle connector extended Z pattern with 50% adjust values.
        /// </summary>
        BentConnector4, 

        /// <summary>
        /// Right angle connector extended Z pattern with 50% adjust values.
        /// </summary>
        BentConnector5, 

        /// <summary>
        /// Curved connector X pattern.
        /// </summary>
        CurvedConnector2, 

        /// <summary>
        /// Curved connector Z pattern with 50% adjust values.
        /// </summary>
        CurvedConnector3,

        /// <summary>
        /// Curved connector extended Z pattern with 50% adjust values.
        /// </summary>
        CurvedConnector4, 

        /// <summary>
        /// Curved connector extended Z pattern with 50% adjust values.
        /// </summary>
        CurvedConnector5, 

        /// <summary>
        /// Callout Line with Border and Horizontal Callout.
        /// </summary>
        Callout1, 

        /// <summary>
        /// Callout Line with Border and Angled Callout.
        /// </summary>
        Callout2,

        /// <summary>
        /// Callout Line with Border and Multi-Segment Callout.
        /// </summary>
        Callout3,

        /// <summary>
        /// Accented Callout Line with Horizontal Callout.
        /// </summary>
        AccentCallout1,

        /// <summary>
        /// Accented Callout Line with Angled Callout.
        /// </summary>
        AccentCallout2,

        /// <summary>
        /// Accented Callout Line with Multi-Segment Callout.
        /// </summary>
        AccentCallout3,

        /// <summary>
        /// Callout Line with Border and Horizontal Callout.
        /// </summary>
        BorderCallout1,

        /// <summary>
        /// Callout Line with Border and Angled Callout.
        /// </summary>
        BorderCallout2,

        /// <summary>
        /// Callout Line with Border and Multi-Segment Callout.
        /// </summary>
        BorderCallout3,

        /// <summary>
        /// Accented Callout Line with Border and Horizontal Callout.
        /// </summary>
        AccentBorderCallout1,

        /// <summary>
        /// Accented Callout Line with Border and Angled Callout.
        /// </summary>
        AccentBorderCallout2,

        /// <summary>
        /// Accented Callout Line with Border and Multi-Segment Callout.
        /// </summary>
        AccentBorderCallout3,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Ribbon,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Ribbon2, 

        /// <summary>
        /// Chevron.
        /// </summary>
        Chevron,

        /// <summary>
        /// Pentagon.
        /// </summary>
        Pentagon, 

        /// <summary>
        /// Image'No Symbol'
        /// </summary>
        NoSmoking, 

        /// <summary>
        /// Seal with 8 points.
        /// </summary>
        Seal8, 

        /// <summary>
        /// Seal with 16 points.
        /// </summary>
        Seal16,

        /// <summary>
        /// Seal with 32 points.
        /// </summary>
        Seal32,

        /// <summary>
        /// Callout Rectangle with absolute wide/tall callout attachment.
        /// </summary>
        WedgeRectangleCallout,

        /// <summary>
        /// Callout Rounded Rectangle with absolute wide/tall callout attachment.
        /// </summary>
        WedgeRRectCallout,

        /// <summary>
        /// Callout Oval with absolute wide/tall callout attachment.
        /// </summary>
        WedgeEllipseCallout, 

        /// <summary>
        /// Wave.
        /// </summary>
        Wave,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FoldedCorner, 

        /// <summary>
        /// Left Arrow.
        /// </summary>
        LeftArrow,

        /// <summary>
        /// Down Arrow.
        /// </summary>
        DownArrow, 

        /// <summary>
        /// Up Arrow.
        /// </summary>
        UpArrow,

        /// <summary>
        /// Left and Right Arrow.
        /// </summary>
        LeftRightArrow,

        /// <summary>
        /// Up and Down Arrow.
        /// </summary>
        UpDownArrow, 

        /// <summary>
        /// Star with 12 points.
        /// </summary>
        IrregularSeal1, 

        /// <summary>
        /// Star with 16 points.
        /// </summary>
        IrregularSeal2, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        LightningBolt, 

        /// <summary>
        /// Heart.
        /// </summary>
        Heart, 

        /// <summary>
        /// Picture frame.
        /// </summary>
        PictureFrame, 

        /// <summary>
        /// Quad-arrow.
        /// </summary>
        QuadArrow,

        /// <summary>
        /// Called Out Right Arrow (Pointing Left).
        /// </summary>
        LeftArrowCallout,

        /// <summary>
        /// Called Out Right Arrow (Pointing Right).
        /// </summary>
        RightArrowCallout, 

        /// <summary>
        /// Called Out Right Arrow (Pointing Up).
        /// </summary>
        UpArrowCallout,

        /// <summary>
        /// Called Out Right Arrow (Pointing Down).
        /// </summary>
        DownArrowCallout, 

        /// <summary>
        /// Called Out Left and Right Arrow.
        /// </summary>
        LeftRightArrowCallout,

        /// <summary>
        /// Called Out Up and Down Arrow.
        /// </summary>
        UpDownArrowCallout,

        /// <summary>
        /// Called Out Quad-Arrow.
        /// </summary>
        QuadArrowCallout,

        /// <summary>
        /// Square Bevel.
        /// </summary>
        Bevel, 

        /// <summary>
        /// Left Bracket.
        /// </summary>
        LeftBracket,

        /// <summary>
        /// Right Bracket.
        /// </summary>
        RightBracket, 

        /// <summary>
        /// Left Brace.
        /// </summary>
        LeftBrace,

        /// <summary>
        /// Right Brace.
        /// </summary>
        RightBrace, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        LeftUpArrow, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        BentUpArrow,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        BentArrow,

        /// <summary>
        /// Seal with 24 points. 
        /// </summary>
        Seal24,

        /// <summary>
        /// Striped Right Arrow.
        /// </summary>
        StripedRightArrow,

        /// <summary>
        /// Notched Right Arrow.
        /// </summary>
        NotchedRightArrow,

        /// <summary>
        /// Block Arc.
        /// </summary>
        BlockArc,

        /// <summary>
        /// Smiley (degree of adjustment controls mouth size).
        /// </summary>
        SmileyFace,

        /// <summary>
        /// Vertical Scroll.
        /// </summary>
        VerticalScroll,

        /// <summary>
        /// Horizontal Scroll.
        /// </summary>
        HorizontalScroll,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        CircularArrow, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        NotchedCircularArrow, 

        /// <summary>
        /// U-Turn Arrow.
        /// </summary>
        UTurnArrow, 

        /// <summary>
        /// Curved Right Arrow.
        /// </summary>
        CurvedRightArrow,

        /// <summary>
        /// Curved Left Arrow.
        /// </summary>
        CurvedLeftArrow,

        /// <summary>
        /// Curved Up Arrow.
        /// </summary>
        CurvedUpArrow, 

        /// <summary>
        /// Curved Down Arrow.
        /// </summary>
        CurvedDownArrow, 

        /// <summary>
        /// Cloud Callout.
        /// </summary>
        CloudCallout, 

        /// <summary>
        /// Ribbon Banner with curves pointing down.
        /// </summary>
        EllipseRibbon,

        /// <summary>
        /// Ribbon Banner with curves pointing up.
        /// </summary>
        EllipseRibbon2,

        /// <summary>
        /// Flow Chart Rectangle.
        /// </summary>
        FlowChartProcess, 

        /// <summary>
        /// Flow Chart Diamond.
        /// </summary>
        FlowChartDecision, 

        /// <summary>
        /// Flow Chart Parallelogram.
        /// </summary>
        FlowChartInputOutput, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartPredefinedProcess, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartInternalStorage,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartDocument, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartMultidocument,

        /// <summary>
        /// Flow Chart Terminator.
        /// </summary>
        FlowChartTerminator, 

        /// <summary>
        /// Flow Chart Hexagon.
        /// </summary>
        FlowChartPreparation, 

        /// <summary>
        /// Flow Chart Trapezoid.
        /// </summary>
        FlowChartManualInput, 

        /// <summary>
        /// Flow Chart Trapezoid.
        /// </summary>
        FlowChartManualOperation, 

        /// <summary>
        /// Flow Chart Off-Page Reference.
        /// </summary>
        FlowChartConnector,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartPunchedCard, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartPunchedTape,

        /// <summary>
        /// Flow Chart Summing Junction.
        /// </summary>
        FlowChartSummingJunction, 

        /// <summary>
        /// Flow Chart OR. 
        /// </summary>
        FlowChartOr,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartCollate,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartSort, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartExtract, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartMerge,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartOfflineStorage, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartOnlineStorage, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartMagneticTape,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartMagneticDisk, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartMagneticDrum, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        FlowChartDisplay,

        /// <summary>
        /// Flow Chart Delay.
        /// </summary>
        FlowChartDelay, 

        /// <summary>
        /// WordArt ''Plain Text''
        /// </summary>
        TextPlainText,

        /// <summary>
        /// WordArt ''Stop Sign''
        /// </summary>
        TextStop, 

        /// <summary>
        /// WordArt ''Triangle Up''
        /// </summary>
        TextTriangle,

        /// <summary>
        /// WordArt ''Triangle Down''
        /// </summary>
        TextTriangleInverted,

        /// <summary>
        /// WordArt ''Chevron Up''
        /// </summary>
        TextChevron,

        /// <summary>
        /// WordArt ''Chevron Down''
        /// </summary>
        TextChevronInverted,

        /// <summary>
        /// WordArt ''Text Ring Inside''
        /// </summary>
        TextRingInside,

        /// <summary>
        /// WordArt ''Text Ring Outside''
        /// </summary>
        TextRingOutside, 

        /// <summary>
        /// WordArt ''Arch Up Curve''
        /// </summary>
        TextArchUpCurve,

        /// <summary>
        /// WordArt ''Arch Down Curve''
        /// </summary>
        TextArchDownCurve,

        /// <summary>
        /// WordArt ''Circle Curve''
        /// </summary>
        TextCircleCurve, 

        /// <summary>
        /// WordArt ''Button Curve''
        /// </summary>
        TextButtonCurve, 

        /// <summary>
        /// WordArt ''Arch Up Pour''
        /// </summary>
        TextArchUpPour, 

        /// <summary>
        /// WordArt ''Arch Down Pour''
        /// </summary>
        TextArchDownPour,

        /// <summary>
        /// WordArt ''Circle Pour''
        /// </summary>
        TextCirclePour, 

        /// <summary>
        /// WordArt ''Button Pour''
        /// </summary>
        TextButtonPour,

        /// <summary>
        /// WordArt ''Curve Up''
        /// </summary>
        TextCurveUp, 

        /// <summary>
        /// WordArt ''Curve Down''
        /// </summary>
        TextCurveDown, 

        /// <summary>
        /// WordArt ''Cascade Up''
        /// </summary>
        TextCascadeUp,

        /// <summary>
        /// WordArt ''Cascade Down''
        /// </summary>
        TextCascadeDown,

        /// <summary>
        /// WordArt ''Wave 1''
        /// </summary>
        TextWave1,

        /// <summary>
        /// WordArt ''Wave 2''
        /// </summary>
        TextWave2,

        /// <summary>
        /// WordArt ''Wave 3''
        /// </summary>
        TextWave3,

        /// <summary>
        /// WordArt ''Wave 4''
        /// </summary>
        TextWave4,

        /// <summary>
        /// WordArt ''Inflate''
        /// </summary>
        TextInflate,

        /// <summary>
        /// WordArt ''Deflate''
        /// </summary>
        TextDeflate, 

        /// <summary>
        /// WordArt ''Inflate Bottom''
        /// </summary>
        TextInflateBottom,

        /// <summary>
        /// WordArt ''Deflate Bottom''
        /// </summary>
        TextDeflateBottom,

        /// <summary>
        /// WordArt ''Inflate Top''
        /// </summary>
        TextInflateTop,

        /// <summary>
        /// WordArt ''Deflate Top''
        /// </summary>
        TextDeflateTop,

        /// <summary>
        /// WordArt ''Deflate Inflate''
        /// </summary>
        TextDeflateInflate, 

        /// <summary>
        /// WordArt ''Deflate Inflate Deflate''
        /// </summary>
        TextDeflateInflateDeflate,

        /// <summary>
        /// WordArt ''Fade Right''
        /// </summary>
        TextFadeRight,

        /// <summary>
        /// WordArt ''Fade Left''
        /// </summary>
        TextFadeLeft,

        /// <summary>
        /// WordArt ''Fade Up''
        /// </summary>
        TextFadeUp,

        /// <summary>
        /// WordArt ''Fade Down''
        /// </summary>
        TextFadeDown, 

        /// <summary>
        /// WordArt ''Slant Up''
        /// </summary>
        TextSlantUp,

        /// <summary>
        /// WordArt ''Slant Down''
        /// </summary>
        TextSlantDown,

        /// <summary>
        /// WordArt ''Can Up''
        /// </summary>
        TextCanUp,

        /// <summary>
        /// WordArt ''Can Down''
        /// </summary>
        TextCanDown, 

        /// <summary>
        /// Flow Chart Alternate Process.
        /// </summary>
        FlowChartAlternateProcess,

    
        /// <summary>
        /// Flow Chart Off-Page Connector.
        /// </summary>
        FlowChartOffPageConnector, 

        /// <summary>
        /// Callout Line with Horizontal Callout.
        /// </summary>
        Callout90,

        /// <summary>
        /// Accented Callout Line with Horizontal Callout.
        /// </summary>
        AccentCallout90,

        /// <summary>
        /// Callout Line with Border and Horizontal Callout.
        /// </summary>
        BorderCallout90, 

        /// <summary>
        /// Accented Callout Line with Border and Horizontal Callout.
        /// </summary>
        AccentBorderCallout90,

        /// <summary>
        /// Left-Right-Up Arrow.
        /// </summary>
        LeftRightUpArrow, 

        /// <summary>
        /// Sun. 
        /// </summary>
        Sun, 

        /// <summary>
        /// Crescent moon shape.
        /// </summary>
        Moon, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        BracketPair, 

        /// <summary>
        /// Pair of braces enclosing the shape's content.
        /// </summary>
        BracePair,

        /// <summary>
        /// Star with 4 points.
        /// </summary>
        Seal4, 

        /// <summary>
        /// Double wave, a banner whose top and bottom edges are both wavy.
        /// </summary>
        DoubleWave,

        /// <summary>
        /// Blank button. You can specify your own hyperlink.
        /// </summary>
        ActionButtonBlank,

        /// <summary>
        /// Button with Home shape and hyperlink to the top of your document.
        /// </summary>
        ActionButtonHome,

        /// <summary>
        /// Button with Question Mark shape. You can specify your own hyperlink.
        /// </summary>
        ActionButtonHelp,

        /// <summary>
        /// Button with Information (i) shape. You can specify your own hyperlink. 
        /// </summary>
        ActionButtonInformation,

        /// <summary>
        /// Button with right-pointing arrow shape and hyperlink to the next slide or document. Hyperlink is active only in slide show mode. 
        /// </summary>
        ActionButtonForwardNext,

        /// <summary>
        /// Button with left-pointing arrow shape and hyperlink to the previous slide or document. Hyperlink is active only in slide show mode. 
        /// </summary>
        ActionButtonBackPrevious,

        /// <summary>
        /// Button with 'End' shape and hyperlink to the last slide or document. Hyperlink is active only in slide show mode. 
        /// </summary>
        ActionButtonEnd,

        /// <summary>
        /// Button with 'Beginning' shape and hyperlink to the first slide or document. Hyperlink is active only in slide show mode. 
        /// </summary>
        ActionButtonBeginning, 

        /// <summary>
        /// Button with 2 arrows which form a dogleg shape and hyperlink to the recently visited slide or document. Hyperlink is active only in slide show mode.
        /// </summary>
        ActionButtonReturn,

        /// <summary>
        /// Button with 'Document' shape. You can specify your own hyperlink.
        /// </summary>
        ActionButtonDocument, 

        /// <summary>
        /// Button with Speaker shape. You can specify your own hyperlink. 
        /// </summary>
        ActionButtonSound,

        /// <summary>
        /// Button with 'Movie Reel' shape. You can specify your own hyperlink. 
        /// </summary>
        ActionButtonMovie,

        /// <summary>
        /// Not supported by OpenOffice.
        /// Image: 'Activex Control Frame'
        /// </summary>
        HostControl,  

        /// <summary>
        /// Plain text box shape.
        /// </summary>
        TextBox,

        /// <summary>
        /// Line drawn along the opposite diagonal of its bounds to Line.
        /// </summary>
        LineInv,

        /// <summary>
        /// Trapezoid whose two slanted sides need not be equal.
        /// </summary>
        NonIsoscelesTrapezoid, 

        /// <summary>
        /// Star with 4 points.
        /// </summary>
        Star4,

        /// <summary>
        /// Star with 5 points.
        /// </summary>
        Star5,

        /// <summary>
        /// Star with 6 points.
        /// </summary>
        Star6,

        /// <summary>
        /// Star with 7 points.
        /// </summary>
        Star7,

        /// <summary>
        /// Star with 8 points.
        /// </summary>
        Star8, 

        /// <summary>
        /// Star with 10 points.
        /// </summary>
        Star10, 

        /// <summary>
        /// Star with 12 points.
        /// </summary>
        Star12,

        /// <summary>
        /// Star with 16 points.
        /// </summary>
        Star16,

        /// <summary>
        /// Star with 24 points.
        /// </summary>
        Star24,

        /// <summary>
        /// Star with 32 points.
        /// </summary>
        Star32, 

        /// <summary>
        /// Round one Corner of Rectangle.
        /// </summary>
        Round1Rectangle, 

        /// <summary>
        /// Round two the same Corners of Rectangle.
        /// </summary>
        Round2SameRectangle, 

        /// <summary>
        /// Round two diagonal Corners of Rectangle.
        /// </summary>
        Round2DiagRectangle, 

        /// <summary>
        /// Snip one Round Corner of Rectangle.
        /// </summary>
        SnipRoundRectangle, 

        /// <summary>
        /// Snip one Corner of Rectangle.
        /// </summary>
        Snip1Rectangle,

        /// <summary>
        /// Snip two same Corner of Rectangle.
        /// </summary>
        Snip2SameRectangle, 

        /// <summary>
        /// Snip two diag Corner of Rectangle.
        /// </summary>
        Snip2DiagRectangle, 

        /// <summary>
        /// Tear Drop.
        /// </summary>
        TearDrop,

        /// <summary>
        /// Pie Wedge.
        /// </summary>
        PieWedge,

        /// <summary>
        /// Pie.
        /// </summary>
        Pie, 

        /// <summary>
        /// Right Arrow.
        /// </summary>
        RightArrow, 

        /// <summary>
        /// Left Circular Arrow.
        /// </summary>
        LeftCircularArrow,

        /// <summary>
        /// Left-right Circular Arrow.
        /// </summary>
        LeftRightCircularArrow, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        SwooshArrow, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Frame,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        HalfFrame, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Corner, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        DiagonalStripe,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Chord, 

        /// <summary>
        /// Rounded Rectangular Callout.
        /// </summary>
        WedgeRoundRectangleCallout,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Cloud,

        /// <summary>
        /// Gear with 6 Teeth.
        /// </summary>
        Gear6,

        /// <summary>
        /// Gear with 9 Teeth.
        /// </summary>
        Gear9,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        Funnel, 

        /// <summary>
        /// Math Plus.
        /// </summary>
        MathPlus, 

        /// <summary>
        /// Math Minus.
        /// </summary>
        MathMinus, 

        /// <summary>
        /// Math Multiply.
        /// </summary>
        MathMultiply,

        /// <summary>
        /// Math Divide.
        /// </summary>
        MathDivide,

        /// <summary>
        /// Math Equal.
        /// </summary>
        MathEqual, 

        /// <summary>
        /// Math Not Equal.
        /// </summary>
        MathNotEqual,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        CornerTabs, 

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        SquareTabs,

        /// <summary>
        /// Not supported by Microsoft Word
        /// </summary>
        PlaqueTabs,

        /// <summary>
        /// Chart X
        /// </summary>
        ChartX,

        /// <summary>
        /// Chart Star
        /// </summary>
        ChartStar,

        /// <summary>
        /// Chart Plus
        /// </summary>
        ChartPlus, 

        /// <summary>
        /// Heptagon
        /// </summary>
        Heptagon,

        /// <summary>
        /// Decagon
        /// </summary>
        Decagon,

        /// <summary>
        /// Dodecagon
        /// </summary>
        Dodecagon
    }
}
