using FenleVio.Options;

namespace FenleVio.Controls.psycho
{
    /// <summary>
    /// Saved settings of the psycho panel (PsychoRandomOptions.xml); the panel adds the values it
    /// keeps.
    /// </summary>
    public class PsychoRandomOptions : ObjectOptions<PsychoRandomOptions>
    {
        protected override PsychoRandomOptions NewObjectOptions()
        {
            return new PsychoRandomOptions();
        }

        protected override void SetObject(object obj)
        {
        }
    }
}
