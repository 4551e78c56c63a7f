/*
 * Exposes a shape's fill settings as properties that read and write the shape container's option
 * table directly, so changes apply to the container immediately. Color objects are created lazily
 * and cached per option ID. Visible and Solid edit specific option IDs, and they do nothing or
 * report false when no container is attached.
 */
using System;

// the aggregate data API for fill object
namespace cyvera.Core.Escher
{
    internal class XLSFillFormat : IFillFormat
    {
        private MSOShapeContainer _container;
        private XLSColorFormat _fore;
        private XLSColorFormat _back;
        public XLSFillFormat(MSOShapeContainer container)
        {
            _container = container;
            _fore = null;
            _back = null;
        }
        // Fore color
        public IColorFormat ForeColor
        {
            get
            {
                if (_fore == null)
                {
                    _fore = new XLSColorFormat(_container, 0x181);
                }
                return _fore;
            }

            // Only the RGB value is copied into the cached color object; the assigned object
            // itself is not kept.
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
                    _back = new XLSColorFormat(_container, 0x183);
                }
                return _back;
            }

            set
            {
                BackColor.RGB = value.RGB;
            }
        }
        // visiable flag
        public Boolean Visible
        {
            get
            {
                if (_container == null)
                {
                    return false;
                }
                return (_container.Opt.GetLongValue(0x1bf) & (UInt32)0x10) != 0;
            }

            set
            {
                if (_container == null)
                {
                    return;
                }
                // When the option is absent, the value starts from 0x100000, so turning visibility
                // on writes 0x100010; existing bits other than 0x10 are preserved.
                int v = 0x100000;
                if (_container.Opt.IsDefined(0x1bf))
                {
                    v = ((int)_container.Opt.GetLongValue(0x1bf));
                }
                if (value)
                {
                    v |= 0x10;
                }
                else
                {
                    v &= ~0x10;
                }
                _container.Opt.SetLongValue((UInt16)0x1bf, (UInt32)v);
            }

        }
        /// <summary>
        /// fill whole area with a solid fill
        /// </summary>
        public void Solid()
        {
            if (_container == null)
            {
                return;
            }
            // Removes three option entries and sets option 0x180 to 0, leaving the color options
            // untouched.
            _container.Opt.DeleteItem(0x186);
            _container.Opt.DeleteItem(0x187);
            _container.Opt.DeleteItem(0x188);
            _container.Opt.SetLongValue(0x180, 0);
        }
    }
}
