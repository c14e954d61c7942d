/*
 * Describes a WPF effect in XML-serializable form. The drop shadow and blur subclasses are listed
 * so the serializer can handle them through an EffectData reference.
 */
using System.Xml.Serialization;
using System.Windows.Media.Effects;

namespace Solmetix.Common.Data
{
    [XmlInclude(typeof(DropShadowEffectData))]
    [XmlInclude(typeof(BlurEffectData))]
    public abstract class EffectData : System.ICloneable
    {
        #region "Public Methods"

        public abstract Effect CreateEffect(bool freeze, RenderingBias renderingBias);

        /// <summary>
        /// Overload that fixes the rendering bias to Performance.
        /// </summary>
        public Effect CreateEffect(bool freeze)
        {
            return CreateEffect(freeze, RenderingBias.Performance);
        }

        public abstract bool IsEqual(EffectData effectData);

        /// <summary>
        /// Only an exact DropShadowEffect is converted. A BlurEffect, any other effect type, or
        /// null gives null.
        /// </summary>
        static public EffectData From(Effect effect)
        {
            if (effect != null)
            {
                if (effect.GetType() == typeof(DropShadowEffect))
                {
                    return DropShadowEffectData.From((DropShadowEffect)effect);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a copy of this object.
        /// Note: Override to allow virtual behaviour
        /// </summary>
        /// <returns>Copy of this EffectData</returns>
        public abstract object Clone();

        #endregion
    }
}
