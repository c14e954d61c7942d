/*
 * Stores drop-shadow settings (colour, direction, depth and blur radius) as plain data and
 * converts them to and from a WPF DropShadowEffect. CreateEffect builds a new effect on every call
 * with the caller's rendering bias, frozen if asked. From reads the four settings back from an
 * existing effect, and IsEqual and Clone work over the same four values.
 */
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Solmetix.Common.Data
{
    public class DropShadowEffectData : EffectData
    {
        public DropShadowEffectData()
            : base()
        {
            // Defaults are no offset, a blur radius of 5, light grey and a direction of 315
            // degrees; a From result takes all four from the source effect instead.
            ShadowDepth = 0.0;
            BlurRadius = 5.0;
            Color = System.Windows.Media.Colors.LightGray;
            Direction = 315;
        }

        public Color Color
        { get; set; }

        /// <summary>
        /// In degrees, as WPF's DropShadowEffect.Direction takes it.
        /// </summary>
        public double Direction
        { get; set; }
        public double ShadowDepth
        { get; set; }
        public double BlurRadius
        { get; set; }

        public override System.Windows.Media.Effects.Effect CreateEffect(bool freeze, System.Windows.Media.Effects.RenderingBias renderingBias)
        {
            var newEffect = new System.Windows.Media.Effects.DropShadowEffect();

            if (newEffect != null)
            {
                newEffect.Direction = Direction;
                newEffect.Color = Color;
                newEffect.ShadowDepth = ShadowDepth;
                newEffect.BlurRadius = BlurRadius;
                newEffect.RenderingBias = renderingBias;

                if (freeze)
                {
                    // A frozen effect cannot be modified afterwards; pass false when the caller
                    // still needs to change or animate it.
                    newEffect.Freeze();
                }
            }

            return newEffect;
        }

        public override bool IsEqual(EffectData effectData)
        {
            var effectDataEffect = effectData as DropShadowEffectData;
            // All four values must match exactly, using double equality for the numbers and
            // channel equality for the colour; a null or differently typed argument gives false.
            if (effectDataEffect != null && //the cast did not fail
                effectDataEffect.Direction == this.Direction &&
                effectDataEffect.Color == this.Color &&
                effectDataEffect.ShadowDepth == this.ShadowDepth &&
                effectDataEffect.BlurRadius == this.BlurRadius)
            {
                return true;
            }

            return false;
        }

        public override object Clone()
        {
            return new DropShadowEffectData()
            {
                Direction = this.Direction,
                Color = this.Color,
                BlurRadius = this.BlurRadius,
                ShadowDepth = this.ShadowDepth
            };
        }

        public static DropShadowEffectData From(DropShadowEffect effect)
        {
            if (effect != null)
            {
                return new DropShadowEffectData()
                {
                    Color = effect.Color,
                    Direction = effect.Direction,
                    ShadowDepth = effect.ShadowDepth,
                    BlurRadius = effect.BlurRadius
                };               
            }

            return null;
        }
    }
}
