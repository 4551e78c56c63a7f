/*
 * Exposes a shape's line settings through the shape container's option table, reading and writing
 * option entries directly. Colors are lazily created XLSColorFormat objects bound to an option ID,
 * while style, visibility, width and dash style each map to option values. Several getters return
 * a default when an option is missing or no container is attached. Dash style is spread over two
 * options, so its setter and getter must stay in step.
 */
using System;

namespace cyvera.Core.Escher
{
    internal class XLSLineFormat : ILineFormat
    {
        private MSOShapeContainer _container;
        private XLSColorFormat _fore;
        private XLSColorFormat _back;
        public XLSLineFormat(MSOShapeContainer container)
        {
            _container = container;
            _fore = null;
            _back = null;
        }
        // line color
        public IColorFormat ForeColor
        {
            get
            {
                if (_fore == null)
                {
                    _fore = new XLSColorFormat(_container, 0x1c0);
                }
                return _fore;
            }

            set
            {
                ForeColor.RGB = value.RGB;
            }

        }
        // back color
        public IColorFormat BackColor
        {
            get
            {
                if (_back == null)
                {
                    _back = new XLSColorFormat(_container, 0x1c2);
                }
                return _back;
            }

            set
            {
                BackColor.RGB = value.RGB;
            }
        }
        // line style
        public MsoLineStyle Style
        {
            get
            {
                MsoLineStyle ret = MsoLineStyle.msoLineSingle;
                if (_container == null)
                {
                    return ret;
                }
                if (!_container.Opt.IsDefined(0x1cd))
                {
                    return ret;
                }
                // The stored integer is cast straight to MsoLineStyle, so the option holds the
                // enum's numeric value.
                return (MsoLineStyle)_container.Opt.GetLongValue(0x1cd);
            }

            set
            {
                if (_container == null)
                {
                    return;
                }
                _container.Opt.SetLongValue((UInt16)0x1cd, (UInt32)value);
            }

        }
        // line visiable
        public Boolean Visible
        {
            get
            {
                if (_container == null)
                {
                    return false;
                }
                return (_container.Opt.GetLongValue(0x1ff) & (UInt32)0x8) != 0;
            }

            set
            {
                if (_container == null)
                {
                    return;
                }
                // When the option is absent, the value starts from 0x80000, so setting visible
                // writes 0x80008; other existing bits are kept and only bit 0x8 changes.
                int v = 0x80000;
                if (_container.Opt.IsDefined(0x1ff))
                {
                    v = ((int)_container.Opt.GetLongValue(0x1ff));
                }
                if (value)
                {
                    v |= 0x8;
                }
                else
                {
                    v &= ~0x8;
                }
                _container.Opt.SetLongValue((UInt16)0x1ff, (UInt32)v);
            }
        }
        // line width
        public Double Weight
        {
            get
            {
                // Width is stored as an integer of 12700 units per returned unit; the default
                // 0x2535 is 9525, which reads back as 0.75.
                UInt32 ret = 0x00002535;
                if ((_container != null) && _container.Opt.IsDefined(0x1cb))
                {
                    ret = _container.Opt.GetLongValue(0x1cb);
                }
                return ret / 12700.0;
            }

            set
            {
                if (_container == null)
                {
                    return;
                }
                // Values outside 0 to 1584 are ignored without error; 1584 becomes 20116800, well
                // within UInt32 range.
                if (value < 0 || value > 1584)
                {
                    return;
                }
                // Floor truncates, so 0.5 becomes 6350 and 0.00005 becomes 0.
                UInt32 v = (UInt32)System.Math.Floor(value * 12700);
                _container.Opt.SetLongValue((UInt16)0x1cb, v);
            }
        }
        // dash style
        public MsoLineDashStyle DashStyle
        {
            get
            {
                if (_container == null)
                {
                    return MsoLineDashStyle.msoLineSolid;
                }
                UInt32 ret = _container.Opt.GetLongValue(0x1ce);
                // Option 0x1ce value 2 is shared by two styles: when 0x1d7 is present and 0, the
                // result becomes 61442, which is the combination the round-dot setter branch
                // writes.
                if (2 == ret && _container.Opt.IsDefined(0x1d7) && 0 == _container.Opt.GetLongValue(0x1d7))
                {
                    ret = 61442;
                }
                return (MsoLineDashStyle)ret;
            }

            set
            {
                if (_container == null)
                {
                    return;
                }
                // Square dot removes 0x1d7 so the getter returns the plain value 2. Round dot
                // writes 0x1d7 = 0 to tell the two apart, and every other style clears 0x1d7 and
                // stores the enum value directly.
                if (MsoLineDashStyle.msoLineSquareDot == value)
                {
                    _container.Opt.DeleteItem(0x1d7);
                    _container.Opt.SetLongValue(0x1ce, 2);
                }
                else if (MsoLineDashStyle.msoLineRoundDot == value)
                {
                    _container.Opt.SetLongValue(0x1d7, 0);
                    _container.Opt.SetLongValue(0x1ce, 2);
                }
                else
                {
                    _container.Opt.DeleteItem(0x1d7);
                    _container.Opt.SetLongValue(0x1ce, (UInt32)value);
                }
            }

        }
    }
}
