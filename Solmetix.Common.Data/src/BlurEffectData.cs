/*
 * Holds a blur radius as plain data and turns it into a WPF BlurEffect when asked, or reads one
 * back. CreateEffect builds a new effect on each call, copying Radius and the caller's rendering
 * bias and freezing it if asked. IsEqual and Clone compare and copy Radius alone, and From does
 * the reverse of CreateEffect, returning null for a null effect.
 */
using System.Windows.Media.Effects;

namespace Solmetix.Common.Data
{
    public class BlurEffectData : EffectData
    {
        public BlurEffectData()
            : base()
        {
            // Starts at 0, so an effect built from a default instance has a zero radius.
            Radius = 0.0;
        }

        public double Radius
        { get; set; }

        public override System.Windows.Media.Effects.Effect CreateEffect(bool freeze, System.Windows.Media.Effects.RenderingBias renderingBias)
        {
            var newEffect = new System.Windows.Media.Effects.BlurEffect();

            if (newEffect != null)
            {
                newEffect.Radius = Radius;
                newEffect.RenderingBias = renderingBias;

                if (freeze)
                {
                    // A frozen effect is read-only, so callers that still need to change or
                    // animate the effect must pass false.
                    newEffect.Freeze();
                }
            }

            return newEffect;
        }

        public override bool IsEqual(EffectData effectData)
        {
            var blurEffectData = effectData as BlurEffectData;

            // Radius is compared with exact double equality, and an argument that is null or not a
            // BlurEffectData gives false.
            if (blurEffectData != null && //the cast did not fail
                blurEffectData.Radius == this.Radius)
            {
                return true;
            }

            return false;
        }

        public override object Clone()
        {
            return new BlurEffectData()
                {
                    Radius = this.Radius
                };
        }

        public static BlurEffectData From(System.Windows.Media.Effects.BlurEffect effect)
        {
            if (effect != null)
            {
                return new BlurEffectData()
                {
                    Radius = effect.Radius
                };               
            }

            return null;
        }
    }
}
