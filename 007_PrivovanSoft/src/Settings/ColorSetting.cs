/*
 * Stores a setting's color as a System.Drawing.Color, exposed through SettingBase both as an ARGB
 * int and as a Color. AppendValue writes it as a decimal integer with alpha dropped.
 */
namespace Settings
{
    internal class ColorSetting : SettingBase
    {
        private System.Drawing.Color val;

        public ColorSetting(string name, System.Drawing.Color value)
            : base(name)
        {
            this.val = value;
            // Only the constructor that takes a value marks it dirty.
            dirty = true;
            selected = PersistenceMode.Standard;
        }

        public ColorSetting(string name)
            : base(name)
        {
            selected = PersistenceMode.Standard;
        }

        protected override int GetArgb()
        {
            return val.ToArgb();
        }

        protected override void SetArgb(int val)
        {
            this.val = System.Drawing.Color.FromArgb(val);
        }

        protected override System.Drawing.Color GetColor()
        {
            return val;
        }

        protected override void SetColor(System.Drawing.Color val)
        {
            this.val = val;
        }

        protected internal override void AppendValue(System.Text.StringBuilder buffer)
        {
            // Red sits in the low byte; pure red gives 255, pure blue gives 16711680.
            int rgb = (val.B * 65536) + (val.G * 256) + val.R;
            buffer.Append(rgb);
        }
    }
}
