/*
 * Decodes coded image data into groups of ShortTable blocks and hands each group to a callback on
 * the header, one stripe per Verify call. Write picks the mode and resets the position. Mode Z
 * decodes straight into a fixed pool of ten tables, and mode y decodes whole component rows into
 * rented buffers and then regroups them. Mode C only regroups buffers that are already filled.
 * When the callback returns false, the row and column are saved and the next Verify starts again
 * at that same group.
 */
using System;

internal sealed class PixelDecoder : IPayloadSink {
    private ResetReason reason;
    private ImageHeader4 header;
    /// <summary>
    /// Stripe the next Verify works on. It advances only after every row of a stripe is accepted
    /// and is reset to 0 by Write.
    /// </summary>
    private int stripe;
    /// <summary>
    /// resumeRow and resumeColumn mark where the next pass starts, and rowEnd is the exclusive row
    /// bound set by ResetPosition.
    /// </summary>
    private int resumeColumn;
    private int resumeRow;
    private int rowEnd;
    /// <summary>
    /// Group handed to the callback. Unbuffered, row r is a view into a shared pool starting at the
    /// r-th table. Buffered, EmitBlocks replaces each row with a fresh slice.
    /// </summary>
    private ShortTable[][] blocks = new ShortTable[10][];
    /// <summary>
    /// One rented buffer per component in buffered mode. buffers[0] stays null otherwise, and Write
    /// uses that to tell the two setups apart.
    /// </summary>
    private PagedArray<ShortTable>[] buffers = new PagedArray<ShortTable>[10];

    public PixelDecoder(ImageHeader4 header, bool buffered) {
        this.header = header;
        int i;

        if( buffered == true ) {
            // One buffer per component, so header.H above 10 would run past the array. The two
            // sizes come from BitmapOps.u applied to DestLeft/SourceTop and to marker/SourceLeft.
            for( i = 0; i < header.H; i++ ) {
                this.buffers[i] = ProcessorBase2.RentObjectBuffer(BitmapOps.u(header.oqw()[i].DestLeft(), header.oqw()[i].SourceTop()), BitmapOps.u(header.oqw()[i].marker, header.oqw()[i].SourceLeft()));
                this.buffers[i].SetHandler(header);
            }//for
            return;
        }

        int row, column, index;
        ShortTable[] pool = new ShortTable[10];

        for( index = 0; index < 10; index++ ) {
            pool[index] = new ShortTable();
        }

        // Row r gets 10 - r slots filled from pool[r] onward, so blocks[2][3] and blocks[0][5] are
        // both pool[5]. Passing blocks[k] lets a decoder write into consecutive pool tables from k
        // without copying.
        for( row = 0; row < 10; row++ ) {
            this.blocks[row] = new ShortTable[10 - row];

            for( column = row; column < 10; column++ ) {
                this.blocks[row][column - row] = pool[column];
            }
        }//for

        // Marks unbuffered mode for the checks in Write.
        this.buffers[0] = null;
    }

    public void Write(ResetReason reason) {
        // stripe must be zeroed first because ResetPosition reads it to choose rowEnd.
        this.stripe = 0;
        this.ResetPosition();

        // Mode Z needs the unbuffered setup, while y and C need rented buffers. A mismatch or any
        // other value sends ErrorCode.u to the header.
        switch( reason ) {
            case ResetReason.Z:
            if( this.buffers[0] != null ) {
                this.header.Send(ErrorCode.u);
            }
            break;
            case ResetReason.y:
            if( this.buffers[0] == null ) {
                this.header.Send(ErrorCode.u);
            }
            break;
            case ResetReason.C:
            if( this.buffers[0] == null ) {
                this.header.Send(ErrorCode.u);
            }
            break;
            default:
            this.header.Send(ErrorCode.u);
            break;
        }//switch

        this.reason = reason;
    }

    public bool Verify(byte[][][] data) {
        // Mode C ignores data and regroups the buffers already filled. An unknown mode returns
        // false and leaves the position as it is.
        switch( this.reason ) {
            case ResetReason.Z:
            return this.DecodeBlocks(data);
            case ResetReason.y:
            return this.DecodeComponents(data);
            case ResetReason.C:
            return this.EmitBlocks();
            default:
            return false;
        }//switch
    }

    private bool DecodeBlocks(byte[][][] data) {
        int blockIndex, row, column, width, i, j, k, component, blockRow, rowOffset;
        // The last column and the last stripe are special. The last column decodes region.stride
        // blocks instead of region.gap, and in the last stripe, rows at or beyond region.count are
        // padded instead of decoded.
        int lastColumn = this.header.DA - 1;
        int lastStripe = this.header.yA - 1;
        RegionCell region;
        vm.bej decode;

        for( row = this.resumeRow; row < this.rowEnd; row++ ) {
            // Only the first row resumes at resumeColumn; later rows start at 0 because
            // resumeColumn is reset after each row.
            for( column = this.resumeColumn; column <= lastColumn; column++ ) {
                blockIndex = 0;

                // Each component adds scale rows of gap blocks, so the sum of scale * gap over all
                // components must stay within the pool's 10 tables.
                for( component = 0; component < this.header.UA; component++ ) {
                    region = this.header.oqw()[this.header.bA[component]];
                    decode = this.header.XA.iod[(int) region.SourceWidth()];
                    width = column < lastColumn ? region.gap : region.stride;
                    int columnOffset = column * region.extent;
                    rowOffset = row * region.rows;

                    for( blockRow = 0; blockRow < region.scale; blockRow++ ) {
                        if( this.stripe < lastStripe || (row + blockRow) < region.count ) {
                            decode.Invoke(region, (byte[][]) data[(int) region.SourceWidth()], this.blocks[blockIndex], rowOffset, columnOffset, width);

                            // Blocks past the decoded width are cleared, then each takes element 0
                            // of the block before it. With width 1 and gap 2, the second block
                            // repeats the first block's element 0.
                            if( width < region.gap ) {
                                for( i = 0; i < (region.gap - width); i++ ) {
                                    Array.Clear(this.blocks[blockIndex + width][i].entries, 0, this.blocks[blockIndex + width][i].entries.Length);
                                }//for

                                for( j = width; j < region.gap; j++ ) {
                                    this.blocks[blockIndex + j][0][0] = this.blocks[(blockIndex + j) - 1][0][0];
                                }//for
                            }
                        } else {
                            // A block row past region.count in the last stripe is not decoded. Its
                            // gap blocks are cleared, and each takes element 0 of the block just
                            // before blockIndex.
                            for( k = 0; k < region.gap; k++ ) {
                                Array.Clear(this.blocks[(int) blockIndex][(int) k].entries, 0, this.blocks[(int) blockIndex][(int) k].entries.Length);
                            }//for

                            for( k = 0; k < region.gap; k++ ) {
                                this.blocks[blockIndex + k][0][0] = this.blocks[(blockIndex - 1)][0][0];
                            }//for
                        }//else

                        blockIndex += region.gap;
                        rowOffset += region.rows;
                    }//for
                }//for

                // The callback consumes the whole group. On false, this row and column are saved
                // so the next Verify decodes the same group again instead of skipping it.
                if( this.header.PA.fjn.Invoke(this.blocks) == false ) {
                    this.resumeRow = row;
                    this.resumeColumn = column;
                    return false;
                }//if
            }//for

            this.resumeColumn = 0;
        }//for

        // The stripe advances only after all rows are accepted; ResetPosition then sets rowEnd for
        // the new stripe.
        this.stripe++;
        this.ResetPosition();
        return true;
    }//func

    private bool DecodeComponents(byte[][][] data) {
        RegionCell region;
        int width;
        ShortTable[][] rows;
        int row, component, blockWidth, fillRow, padding, rowCount, i, k, destOffset, srcOffset, block;
        int lastStripe = this.header.yA - 1;
        vm.bej decode;

        for( component = 0; component < this.header.H; component++ ) {
            region = this.header.oqw()[component];
            // Fetches this stripe's SourceLeft rows of the component's buffer, starting at row
            // stripe * SourceLeft.
            rows = this.buffers[component].GetChunks(this.stripe * region.SourceLeft(), region.SourceLeft());

            // Only the last stripe can be short. With marker 50 and SourceLeft 8 it holds 50 % 8 =
            // 2 rows, while marker 48 gives 0, which is taken as a full 8.
            if( this.stripe < lastStripe ) {
                rowCount = region.SourceLeft();
            } else {
                rowCount = region.marker % region.SourceLeft();

                if( rowCount == 0 )
                    rowCount = region.SourceLeft();
            }//else

            width = region.DestLeft();
            blockWidth = region.SourceTop();
            // padding is the number of tables that bring width up to a multiple of blockWidth.
            // Width 10 and blockWidth 4 give 10 % 4 = 2, so padding is 2.
            padding = width % blockWidth;

            if( padding > 0 ) {
                padding = blockWidth - padding;
            }

            decode = this.header.XA.iod[component];

            for( row = 0; row < rowCount; row++ ) {
                decode.Invoke(region, data[component], rows[row], row * region.rows, 0, width);

                // The table at index width is cleared, and element 0 of the last decoded table is
                // copied into element 0 of every padding table.
                if( padding > 0 ) {
                    Array.Clear(rows[row][width].entries, 0, rows[row][width].entries.Length);
                    short edge = rows[row][(width - 1)][0];

                    for( i = 0; i < padding; i++ ) {
                        rows[row][width + i][0] = edge;
                    }//for
                }//if
            }//for

            // In the last stripe, rows from rowCount up to SourceLeft are filled. Each is cleared
            // across the padded width, then each group of blockWidth tables takes element 0 from
            // the last table of the same group one row up. Width 12 and blockWidth 4 give 3
            // groups, and the middle group copies from column 7.
            if( this.stripe == lastStripe ) {
                width += padding;
                int blockCount = width / blockWidth;

                for( fillRow = rowCount; fillRow < region.SourceLeft(); fillRow++ ) {
                    for( i = 0; i < width; i++ ) {
                        Array.Clear(rows[fillRow][(int) i].entries, 0, rows[fillRow][(int) i].entries.Length);
                    }//for

                    destOffset = 0;
                    srcOffset = 0;

                    for( block = 0; block < blockCount; block++ ) {
                        short value = rows[(fillRow - 1)][(int) (srcOffset + blockWidth - 1)][0];

                        for( k = 0; k < blockWidth; k++ ) {
                            rows[(int) fillRow][(int) (destOffset + k)][0] = value;
                        }//for

                        destOffset += blockWidth;
                        srcOffset += blockWidth;
                    }//for
                }//for
            }//if
        }//for

        // Once the buffers are filled, the stripe is regrouped and sent exactly as in mode C.
        return this.EmitBlocks();
    }//func

    private bool EmitBlocks() {
        int row, component, index, column, blockRow, i, blockIndex, blockColumn;
        // Room for four components, so header.UA above 4 would run past this array.
        ShortTable[][][] stripes = new ShortTable[4][][];
        RegionCell region;

        // Each component's rows for this stripe are taken from the buffer indexed by its region's
        // SourceWidth().
        for( index = 0; index < this.header.UA; index++ ) {
            region = this.header.oqw()[this.header.bA[index]];
            stripes[index] = this.buffers[region.SourceWidth()].GetChunks(this.stripe * region.SourceLeft(), region.SourceLeft());
        }

        for( row = this.resumeRow; row < this.rowEnd; row++ ) {
            for( column = this.resumeColumn; column < this.header.DA; column++ ) {
                blockIndex = 0;

                for( component = 0; component < this.header.UA; component++ ) {
                    region = this.header.oqw()[this.header.bA[component]];
                    int start, length;
                    int columnOffset = column * region.gap;

                    for( blockRow = 0; blockRow < region.scale; blockRow++ ) {
                        for( blockColumn = 0; blockColumn < region.gap; blockColumn++ ) {
                            length = stripes[component][blockRow + row].Length;
                            start = columnOffset + blockColumn;
                            // Each slot gets a fresh tail of the row starting at the block's
                            // column. Element 0 is the block itself, the same shape DecodeBlocks
                            // passes from the pool.
                            this.blocks[blockIndex] = new ShortTable[(length - start)];

                            for( i = start; i < length; i++ ) {
                                this.blocks[blockIndex][i - start] = stripes[component][blockRow + row][i];
                            }

                            blockIndex++;
                        }//for
                    }//for
                }//for

                // Same resume rule as DecodeBlocks: false saves the position, and the next call
                // rebuilds this group.
                if( !(this.header.PA.fjn.Invoke(this.blocks)) ) {
                    this.resumeRow = row;
                    this.resumeColumn = column;
                    return false;
                }//if
            }//for

            this.resumeColumn = 0;
        }//for

        this.stripe++;
        this.ResetPosition();
        return true;
    }//func

    private void ResetPosition() {
        // With several components, each stripe is one row of groups. With one component, rowEnd is
        // SourceLeft, or count in the last stripe; with yA 3, stripes 0 and 1 use SourceLeft and
        // stripe 2 uses count.
        if( this.header.UA > 1 )
            this.rowEnd = 1;
        else {
            if( this.stripe < this.header.yA - 1 )
                this.rowEnd = this.header.oqw()[(int) this.header.bA[0]].SourceLeft();
            else
                this.rowEnd = this.header.oqw()[(int) this.header.bA[0]].count;
        }//else

        this.resumeColumn = 0;
        this.resumeRow = 0;
    }//sub

}
