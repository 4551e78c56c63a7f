/*
 * Converts an encoded image held in a byte array into a packed buffer of 8-bit samples.
 * DecodeImage builds a tag table through BuildLookup and reads the stream header with StreamIndex.
 * It then builds a chain of stages, each created from the one before: tiled layout, forwarding
 * source, masked layer, span layout, entropy decoder and pixel grid, optionally followed by four
 * transform steps driven by an extra chunk. The input reader, tag table, BufferSet and
 * SymbolTable2 are shared by these stages. The last stage is read tile by tile and row by row, and
 * each pixel is written as three bytes, or as four when there are four bands.
 */
using System;
using System.IO;

internal sealed class ImageDecoder2
{
    /// <summary>
    /// Each row has four entries; BuildLookup reads only entry 0 as a key and entry 3 as its value,
    /// and several rows hold null in entry 1 or entry 3.
    /// </summary>
    private static string[][] g3fax_tab = new string[][]{new string[]{EmbeddedStrings.GetString(-1352034394), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352125692), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352125590), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352125598), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352125515), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352125529), EmbeddedStrings.GetString(-1352009832)}, new string[]{EmbeddedStrings.GetString(-1352125455), EmbeddedStrings.GetString(-1352125467), EmbeddedStrings.GetString(-1352125934), null}, new string[]{EmbeddedStrings.GetString(-1352123340), EmbeddedStrings.GetString(-1352123350), EmbeddedStrings.GetString(-1352123315), null}, new string[]{EmbeddedStrings.GetString(-1352019585), EmbeddedStrings.GetString(-1352122829), EmbeddedStrings.GetString(-1352122789), null}, new string[]{EmbeddedStrings.GetString(-1352123986), EmbeddedStrings.GetString(-1352125467), EmbeddedStrings.GetString(-1352123994), null}, new string[]{EmbeddedStrings.GetString(-1352123461), EmbeddedStrings.GetString(-1352123474), EmbeddedStrings.GetString(-1352123437), EmbeddedStrings.GetString(-1352129157)}, new string[]{EmbeddedStrings.GetString(-1352129168), EmbeddedStrings.GetString(-1352129179), EmbeddedStrings.GetString(-1352129148), EmbeddedStrings.GetString(-1352129157)}, new string[]{EmbeddedStrings.GetString(-1352029804), null, EmbeddedStrings.GetString(-1352129434), EmbeddedStrings.GetString(-1352009832)}, new string[]{EmbeddedStrings.GetString(-1352128551), EmbeddedStrings.GetString(-1352128568), EmbeddedStrings.GetString(-1352128538), EmbeddedStrings.GetString(-1352129157)}, new string[]{EmbeddedStrings.GetString(-1352130190), EmbeddedStrings.GetString(-1352130201), EmbeddedStrings.GetString(-1352130168), EmbeddedStrings.GetString(-1352129157)}, new string[]{EmbeddedStrings.GetString(-1352130050), EmbeddedStrings.GetString(-1352130061), EmbeddedStrings.GetString(-1352130544), EmbeddedStrings.GetString(-1352129157)}, new string[]{EmbeddedStrings.GetString(-1352130494), null, EmbeddedStrings.GetString(-1352130443), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352130363), null, EmbeddedStrings.GetString(-1352130314), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352129697), null, EmbeddedStrings.GetString(-1352129715), EmbeddedStrings.GetString(-1352009832)}, new string[]{EmbeddedStrings.GetString(-1352119547), null, EmbeddedStrings.GetString(-1352129615), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352129550), null, EmbeddedStrings.GetString(-1352129565), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352129876), null, EmbeddedStrings.GetString(-1352129829), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352122164), null, EmbeddedStrings.GetString(-1352129819), EmbeddedStrings.GetString(-1352009839)}};
    private static string[][] extra_tab = new string[][]{new string[]{EmbeddedStrings.GetString(-1352119547), null, EmbeddedStrings.GetString(-1352129615), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352127153), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352127117), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352127037), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352126991), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352127441), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352127394), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352127382), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352127331), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352125455), EmbeddedStrings.GetString(-1352127320), EmbeddedStrings.GetString(-1352127289), null}, new string[]{EmbeddedStrings.GetString(-1352126744), EmbeddedStrings.GetString(-1352128231), EmbeddedStrings.GetString(-1352128197), EmbeddedStrings.GetString(-1352016283)}, new string[]{EmbeddedStrings.GetString(-1352113680), EmbeddedStrings.GetString(-1352128085), EmbeddedStrings.GetString(-1352128008), EmbeddedStrings.GetString(-1352128439)}, new string[]{EmbeddedStrings.GetString(-1352128385), EmbeddedStrings.GetString(-1352128395), EmbeddedStrings.GetString(-1352128409), EmbeddedStrings.GetString(-1352128439)}, new string[]{EmbeddedStrings.GetString(-1352127743), EmbeddedStrings.GetString(-1352128395), EmbeddedStrings.GetString(-1352127692), EmbeddedStrings.GetString(-1352128439)}, new string[]{EmbeddedStrings.GetString(-1352123461), EmbeddedStrings.GetString(-1352127510), EmbeddedStrings.GetString(-1352127988), EmbeddedStrings.GetString(-1352129157)}, new string[]{EmbeddedStrings.GetString(-1352133315), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352133332), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352019585), EmbeddedStrings.GetString(-1352133495), EmbeddedStrings.GetString(-1352133423), null}, new string[]{EmbeddedStrings.GetString(-1352123986), EmbeddedStrings.GetString(-1352132913), EmbeddedStrings.GetString(-1352132867), null}, new string[]{EmbeddedStrings.GetString(-1352125515), null, EmbeddedStrings.GetString(-1352134330), EmbeddedStrings.GetString(-1352009832)}, new string[]{EmbeddedStrings.GetString(-1352125590), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352134258), EmbeddedStrings.GetString(-1352009839)}, new string[]{EmbeddedStrings.GetString(-1352034394), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1352125692), EmbeddedStrings.GetString(-1352009839)}};

    /// <summary>
    /// Merges the tables returned by seven other classes, plus extra_tags, into one
    /// ArgumentCollection that maps entry 0 of each row to entry 3.
    /// </summary>
    public static ArgumentCollection BuildLookup(string[][] extra_tags) {
        ArgumentCollection tagsTable = new ArgumentCollection();
        // Sources are applied in this order with extra_tags last, so when Set replaces an existing
        // key a later source overrides an earlier one; a null source, such as a null extra_tags,
        // is skipped.
        string[][][] fax_extra_tags = new string[][][] { TiledImageLayout.GetLabels(), ForwardingSource.GetNames(), MaskedLayer.GetKeyTable(), SpanLayoutBase.GetNames(), PixelGrid.Z(), StreamIndex.Z(), ComponentDecoder.GetComponentNames(), extra_tags
        };

        for (int i = 0; i < fax_extra_tags.Length; ++i)
        {
            if (fax_extra_tags[i] == null)
            {
                continue;
            }
            // Rows are visited from last to first, so if Set keeps the last value written, the
            // lowest-index row wins among duplicate keys in one source; rows 2 and 5 sharing a key
            // leave row 2's value.
            for (int j = fax_extra_tags[i].Length - 1; j >= 0; --j)
            {
                tagsTable.Set(fax_extra_tags[i][j][0], fax_extra_tags[i][j][3]);
            }
        }


        return tagsTable;
    }

    public static byte[] DecodeImage(byte[] img_data) {
        BinaryStreamBase input = new BufferedStreamReader2( new MemoryStream(img_data) );

        ArgumentCollection tagsTable = new ArgumentCollection( BuildLookup( g3fax_tab ) );
        ChunkReader chunks = new ChunkReader( input );
        // Complete is tested only after this first szFgZ() call; when it is true, the result of a
        // second call becomes the input position before StreamIndex reads, and when it is false
        // the input is not repositioned.
        chunks.szFgZ();
        if( chunks.Complete ) {
            input.Position( chunks.szFgZ() );
        }

        SymbolTable2 symbols = new SymbolTable2();
        StreamIndex stream_index;
        // Only EndOfStreamException is wrapped in an Exception with its own message; any other
        // exception from StreamIndex propagates unchanged.
        try {
            stream_index = new StreamIndex( input, tagsTable, symbols );
        } catch( EndOfStreamException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134178), e );
        }

        int num_components = stream_index.loFgM();
        symbols.ibp.MFgC();
        BufferSet buffers = stream_index.loFgZ();
        // Holds one value per component from ney(c); the same array later goes to the span layout
        // and to PixelGrid.
        int[] depths = new int[num_components];
        for( int c = 0; c < num_components; c++ ) {
            depths[c] = stream_index.ney( c );
        }

        TiledImageLayout layout;
        try {
            // IOException and ArgumentException get separate messages, so a caller can tell the
            // two failures apart at this stage.
            layout = TiledImageLayout.Create( input, stream_index, tagsTable, buffers, false, symbols );
        } catch( IOException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134174), e );
        } catch( ArgumentException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134622), e );
        }

        // Each following stage is built from the previous one and wraps only ArgumentException,
        // with its own message, so the message identifies the failing stage; other exception types
        // pass through.
        ForwardingSource forwarding;
        try {
            forwarding = stream_index.loFgZ( layout, tagsTable );
        } catch( ArgumentException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134538), e );
        }

        MaskedLayer masked;
        try {
            masked = stream_index.loFgZ( forwarding, tagsTable, buffers );
        } catch( ArgumentException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134516), e );
        }

        SpanLayoutBase spans;
        try {
            spans = stream_index.Z( masked, depths, buffers );
        } catch( ArgumentException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134492), e );
        }

        Decoder entropy_decoder;
        try {
            entropy_decoder = Decoder.Z( spans, buffers );
        } catch( ArgumentException e ) {
            throw new Exception( EmbeddedStrings.GetString(-1352134402), e );
        }

        // H6FgZ receives the layout's level before the decoder is wrapped in BufferTransformer and
        // PixelGrid.
        int level = layout.GetLevel();
        entropy_decoder.H6FgZ( level );
        PixelGrid grid = new PixelGrid( new BufferTransformer( entropy_decoder, 0 ), buffers, depths, tagsTable );

        ICellTransform transformed;
        // The four steps run only when Complete was reported and the tag check passes; each takes
        // the previous result and the same ExtraChunkReader, so their order is fixed. A
        // ContentException falls back to the untransformed grid, while an ArgumentException aborts
        // decoding.
        if( chunks.Complete && tagsTable.GetBoolean( EmbeddedStrings.GetString(-1352129876) ).Equals( EmbeddedStrings.GetString(-1352009839) ) ) {
            try {
                ExtraChunkReader extra = new ExtraChunkReader( input, stream_index, tagsTable );
                ICellTransform step1 = stream_index.loFgu( grid, extra );
                ICellTransform step2 = stream_index.loFgy( step1, extra );
                ICellTransform step3 = stream_index.loFgC( step2, extra );
                transformed = stream_index.loFgZ( step3, extra );
            } catch( ArgumentException e ) {
                throw new Exception( EmbeddedStrings.GetString(-1352133878), e );
            } catch( ContentException ) {
                transformed = grid;
            }
        } else {
            transformed = grid;
        }

        ICellTransform decompressor = transformed;
        // A null result from the last step falls back to the grid, which was created with new, so
        // decompressor is never null below.
        if( transformed == null ) {
            decompressor = grid;
        }

        // Four bands keep four bytes per pixel; one or three bands use three, so width 100 with
        // one band gives a 300-byte row.
        int num_bands = decompressor.GetDepth();
        int bytes_per_pixel = num_bands == 4 ? 4 : 3;
        int image_width = decompressor.GetRight();
        long stride_length = (long)image_width * bytes_per_pixel;
        switch( num_bands ){
            case 1:
            case 3:
            case 4:
                break;
            default:
                throw new Exception( EmbeddedStrings.GetString(-1352133856) + num_bands + EmbeddedStrings.GetString(-1352133823));
        }

        int image_height = decompressor.GetBottom();
        long data_length = stride_length * image_height;
        // Sizes are multiplied in long so width times height cannot overflow before the check;
        // 1000 x 2000 at three bytes per pixel needs 6,000,000 bytes, well under Array.MaxLength.
        if( image_width < 0 || image_height < 0 || data_length > Array.MaxLength ) {
            throw new Exception( "Invalid image dimensions: " + image_width + "x" + image_height );
        }
        int line_stride = (int)stride_length;

        // The array starts zeroed, so any pixel that no tile covers stays 0.
        byte[] data = new byte[data_length];

        // The outer loop runs tiles.Column times and the inner loop tiles.Row times; tile_index
        // counts tiles in that row-major order.
        GridPosition tiles = decompressor.Transform( null );

        int tile_index = 0;
        for( int iy = 0; iy < tiles.Column; iy++){
            for( int ix = 0; ix < tiles.Row; ix++){

                decompressor.Assign(ix, iy);

                // Height comes from Blend and width from the two-argument Assign, both called with
                // tile_index and component 0.
                int tile_height = decompressor.Blend(tile_index, 0);
                int tile_width = decompressor.Assign(tile_index, 0);
                // The output origin is Fit(0) minus the ceiling of GetStride() / Measure(0), and
                // likewise for y; Fit 64, GetStride 10 and Measure 4 give 64 - ceil(2.5) = 61.
                int x_offset = decompressor.Fit(0) - (int)Math.Ceiling((double)decompressor.GetStride() / (double)decompressor.Measure(0));
                int y_offset = decompressor.Wrap(0) - (int)Math.Ceiling((double)decompressor.GetAlign() / (double)decompressor.Scale(0));

                ChannelState[] raster_tiles = new ChannelState[num_bands];
                int[] data_levels = new int[num_bands];
                int[] masks = new int[num_bands];
                int[] lshifts = new int[num_bands];
                // data_levels[b] is 1 << (Clamp(b) - 1) and masks[b] is 2^Clamp(b) - 1; for
                // Clamp(b) = 8 these are 128 and 255.
                for(int b = 0; b < num_bands; b++)
                {
                    raster_tiles[b] = new ChannelState();
                    data_levels[b] = 1 << (decompressor.Clamp(b) - 1);
                    masks[b] = (1 << decompressor.Clamp(b)) - 1;
                    lshifts[b] = decompressor.ComputeIndex(b);
                }

                int[] bitOffsets;
                for(int element = 0; element < tile_height; ++element)
                {
                    for(int b = num_bands - 1 ; b >= 0; -- b)
                    {
                        // Each band's state is reset before Transform: Stride carries the row
                        // index within the tile, Length the tile width, Offset 1 and Channels 0; Z
                        // and Padding are read after the call.
                        raster_tiles[b].Channels = 0;
                        raster_tiles[b].Stride = element;
                        raster_tiles[b].Length = tile_width;
                        raster_tiles[b].Offset = 1;
                        decompressor.Transform(raster_tiles[b], b);
                    }

                    // Padding + tile_width - 1 indexes the row's last sample in Z, because columns
                    // below run from right to left and the index is decremented after every read.
                    bitOffsets = new int[num_bands];
                    for(int b = num_bands - 1 ; b >= 0; -- b)
                    {
                        bitOffsets[b] = raster_tiles[b].Padding + tile_width - 1;
                    }

                    for(int element2 = tile_width - 1; element2 >= 0; -- element2)
                    {
                        int[] bands = new int[num_bands];
                        for(int b = num_bands - 1 ; b >= 0; -- b)
                        {
                            // Shifts the raw sample right by lshifts[b] and adds data_levels[b];
                            // with Clamp(b) = 8 and no shift, -5 becomes 123.
                            bands[b] = (raster_tiles[b].Z[bitOffsets[b]--] >> lshifts[b]) + data_levels[b];

                            // Clamps into 0..masks[b]; in an 8-bit band 300 becomes 255 and -3
                            // becomes 0.
                            bands[b] = bands[b] < 0  ? 0 :( bands[b] > masks[b] ? masks[b] : bands[b]);

                            // Scales to 0..255 as value / 2^Clamp(b) * 255 with Math.Round's
                            // to-even rounding; with 12, 2048 gives 127.5 and rounds to 128, and
                            // 4095 gives about 254.9 and rounds to 255, so the byte casts below do
                            // not wrap.
                            if( decompressor.Clamp(b) != 8)
                            {
                                bands[b] = (int)Math.Round((double)bands[b] / Math.Pow(2, decompressor.Clamp(b)) * 255);
                            }
                        }

                        // Computed in long; y_offset 0, row 2, line_stride 3000, x_offset 10,
                        // column 5 and three bytes per pixel give 6000 + 45 = 6045.
                        long tileOffset = ((long)y_offset + element) * line_stride + ( (long)x_offset + element2 ) * bytes_per_pixel;
                        if( tileOffset < 0 || tileOffset + bytes_per_pixel > data.Length ) {
                            throw new Exception( "Tile position lies outside the image bounds." );
                        }

                        switch (bands.Length)
                        {
                            case 4:
                                data[tileOffset] = (byte)bands[0];
                                data[tileOffset+1]  = (byte)bands[1];
                                data[tileOffset+2] = (byte)bands[2];
                                data[tileOffset+3] = (byte)bands[3];
                                break;

                            case 3:
                                data[tileOffset] = (byte)bands[0];
                                data[tileOffset + 1] = (byte)bands[1];
                                data[tileOffset + 2] = (byte)bands[2];
                                break;

                            // The single band is written to all three bytes of the pixel.
                            case 1:
                                data[tileOffset] = (byte)bands[0];
                                data[tileOffset + 1] = (byte)bands[0];
                                data[tileOffset + 2] = (byte)bands[0];

                                break;
                        }

                    }
                }

                tile_index++;
            }
        }
        return data;

    }
}
