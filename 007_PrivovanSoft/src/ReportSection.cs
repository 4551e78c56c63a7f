/*
 * Models a section element whose text is held in a registry built from the construction context.
 * The Text property, both buffer accessors, source attachment and output all go through that one
 * registry instance.
 */
using PrivovanSoft.DocLayout;
using PrivovanSoft.SfUtil;

using static PrivovanSoft.SfUtil.Global;
internal sealed class ReportSection : SectionBase, IBufferHolder, ITextValued, GroupNode, ElementState, IWritable
	{
		private readonly NodeRegistry registry;

		internal ReportSection(Context2 context)
			: base(context, ElementKind4.Section)
		{
			registry = new NodeRegistry(((ElementFlags3)context).MxFgZ());
		}

		public string Text
		{
			get
			{
				return registry.zxFgZ();
			}
			set
			{
				registry.zxFgZ(value);
			}
		}

		IMediaList IBufferHolder.Storage
		{
			get
			{
				return registry;
			}
		}

		public NodeRegistry GetBuffer()
		{
			return registry;
		}

		protected override void AttachSource(ElementState state)
		{
			base.AttachSource(state);
			// Base attachment runs first; the state is then cast to an item source and its items
			// are passed into the registry.
			ItemSource @add = (ItemSource)(object)state;
			registry.Z((System.Collections.Generic.IEnumerable<TextItem2>)@add.u);
		}

		public override void WriteTo(System.IO.TextWriter writer, WriteContext context)
		{
			string @add = context.RAFgC(NnFgZ());
			// The written output combines the lookup key, the current Text and the value computed
			// from the context on the line above.
			writer.Write(context.RAFgZ(LookupKeys.EighthName, Text, @add));
		}
	}
