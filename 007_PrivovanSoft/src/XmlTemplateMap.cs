/*
 * Settings for turning a cell range into XML. It holds an XmlDocument, nine replaceable delegates
 * and six boolean switches. The delegates resolve cell text and build row, cell, value,
 * column-pair, root and whole-document nodes. Initialize points every delegate at a
 * WorksheetXmlBuilder method, so a caller replaces only the steps it wants to change. Most
 * builders receive the map itself, which gives them the document, the switches and the other
 * delegates.
 */
using System.Xml;

internal sealed class XmlTemplateMap
{
    /// <summary>
    /// Both text resolvers take a cell and lb options and return a string. They are separate
    /// delegate types, so one is not assignable where the other is expected.
    /// </summary>
    internal delegate string ResolveTextDelegate(Cell cell, lb options);

    internal delegate string ResolveLabelDelegate(Cell cell, lb options);

    /// <summary>
    /// The row and cell node builders share one signature: the map, a NodeEntry, the CellRange and
    /// an int index.
    /// </summary>
    internal delegate XmlNode BuildRowNodeDelegate(XmlTemplateMap map, NodeEntry entry, CellRange range, int index);

    internal delegate XmlNode BuildCellNodeDelegate(XmlTemplateMap map, NodeEntry entry, CellRange range, int index);

    internal delegate XmlNode BuildNodeDelegate(XmlTemplateMap map, Cell cell, lb options);

    internal delegate XmlNode BuildValueNodeDelegate(XmlTemplateMap map, AutoSizeColumn column, int index);

    /// <summary>
    /// Takes two AutoSizeColumn values, while the value builder takes one column and an index.
    /// </summary>
    internal delegate XmlNode BuildPairNodeDelegate(XmlTemplateMap map, AutoSizeColumn first, AutoSizeColumn second);

    internal delegate XmlNode BuildRootNodeDelegate(XmlTemplateMap map, CellRange range);

    /// <summary>
    /// Only the document builder returns a whole XmlDocument; every other builder returns a single
    /// XmlNode.
    /// </summary>
    internal delegate XmlDocument BuildDocumentDelegate(XmlTemplateMap map, CellRange range);

    private ResolveTextDelegate resolveText;

    private ResolveLabelDelegate resolveLabel;

    private BuildNodeDelegate buildNode;

    private BuildRowNodeDelegate buildRowNode;

    private BuildCellNodeDelegate buildCellNode;

    private BuildValueNodeDelegate buildValueNode;

    private BuildPairNodeDelegate buildPairNode;

    private BuildRootNodeDelegate buildRootNode;

    private BuildDocumentDelegate buildDocument;

    /// <summary>
    /// Every switch starts false except isEnabledF, which Initialize sets to true.
    /// </summary>
    private bool isEnabledA;

    private bool isEnabledB;

    private bool isEnabledC;

    private bool isEnabledD;

    private bool isEnabledE;

    private bool isEnabledF;

    private XmlDocument document;

    public XmlTemplateMap()
    {
        // Starts with an empty XmlDocument of its own.
        this.document = new XmlDocument();
        this.Initialize();
    }

    public XmlTemplateMap(XmlDocument document)
    {
        // Keeps the caller's document by reference rather than copying it, and does not reject
        // null.
        this.document = document;
        this.Initialize();
    }

    private void Initialize()
    {
        this.resolveText = WorksheetXmlBuilder.GetValueText;
        this.resolveLabel = WorksheetXmlBuilder.GetFormulaText;
        this.buildNode = WorksheetXmlBuilder.CreateCellNode;
        // buildRowNode starts as CreateIndexNode and buildCellNode as CreateRowNode, so a field's
        // name does not match the name of its default builder.
        this.buildRowNode = WorksheetXmlBuilder.CreateIndexNode;
        this.buildCellNode = WorksheetXmlBuilder.CreateRowNode;
        this.buildValueNode = WorksheetXmlBuilder.CreateIndexedNode;
        this.buildPairNode = WorksheetXmlBuilder.CreateColumnRangeNode;
        this.buildRootNode = WorksheetXmlBuilder.CreateFormatNode;
        this.buildDocument = WorksheetXmlBuilder.CreateDocument;
        this.isEnabledF = true;
    }

    public XmlDocument GetDocument()
    {
        return this.document;
    }

    public bool GetIsEnabledF()
    {
        return this.isEnabledF;
    }

    public void SetIsEnabledF(bool value)
    {
        this.isEnabledF = value;
    }

    public bool GetIsEnabledC()
    {
        return this.isEnabledC;
    }

    public void SetIsEnabledC(bool value)
    {
        this.isEnabledC = value;
    }

    public bool GetIsEnabledD()
    {
        return this.isEnabledD;
    }

    public void SetIsEnabledD(bool value)
    {
        this.isEnabledD = value;
    }

    public bool GetIsEnabledE()
    {
        return this.isEnabledE;
    }

    public void SetIsEnabledE(bool value)
    {
        this.isEnabledE = value;
    }

    public bool GetIsEnabledA()
    {
        return this.isEnabledA;
    }

    public void SetIsEnabledA(bool value)
    {
        this.isEnabledA = value;
    }

    public bool GetIsEnabledB()
    {
        return this.isEnabledB;
    }

    public void SetIsEnabledB(bool value)
    {
        this.isEnabledB = value;
    }

    public ResolveTextDelegate GetResolveText()
    {
        return this.resolveText;
    }

    /// <summary>
    /// Setters store the delegate without checking it, so passing null replaces the default, and
    /// the getter then returns null.
    /// </summary>
    public void SetResolveText(ResolveTextDelegate value)
    {
        this.resolveText = value;
    }

    public ResolveLabelDelegate GetResolveLabel()
    {
        return this.resolveLabel;
    }

    public void SetResolveLabel(ResolveLabelDelegate value)
    {
        this.resolveLabel = value;
    }

    public BuildNodeDelegate GetBuildNode()
    {
        return this.buildNode;
    }

    public void SetBuildNode(BuildNodeDelegate value)
    {
        this.buildNode = value;
    }

    public BuildRowNodeDelegate GetBuildRowNode()
    {
        return this.buildRowNode;
    }

    public void SetBuildRowNode(BuildRowNodeDelegate value)
    {
        this.buildRowNode = value;
    }

    public BuildCellNodeDelegate GetBuildCellNode()
    {
        return this.buildCellNode;
    }

    public void SetBuildCellNode(BuildCellNodeDelegate value)
    {
        this.buildCellNode = value;
    }

    public BuildValueNodeDelegate GetBuildValueNode()
    {
        return this.buildValueNode;
    }

    public void SetBuildValueNode(BuildValueNodeDelegate value)
    {
        this.buildValueNode = value;
    }

    public BuildPairNodeDelegate GetBuildPairNode()
    {
        return this.buildPairNode;
    }

    public void SetBuildPairNode(BuildPairNodeDelegate value)
    {
        this.buildPairNode = value;
    }

    public BuildRootNodeDelegate GetBuildRootNode()
    {
        return this.buildRootNode;
    }

    public void SetBuildRootNode(BuildRootNodeDelegate value)
    {
        this.buildRootNode = value;
    }

    public BuildDocumentDelegate GetBuildDocument()
    {
        return this.buildDocument;
    }

    public void SetBuildDocument(BuildDocumentDelegate value)
    {
        this.buildDocument = value;
    }
}
