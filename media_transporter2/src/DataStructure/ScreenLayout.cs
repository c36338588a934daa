using System;
using System.Linq;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    [Serializable]
    [DataContract]
    public class ScreenLayout : IEquatable<ScreenLayout>
    {
        //! Number of content layers in screen layout.
        public static readonly int NumberOfLayers = 5;

        [DataMember(Order = 1)]
        public int Width;

        [DataMember(Order = 2)]
        public int Height;

        [DataMember(Order = 3)]
        public ContentsLayer[] Layers;

        [DataMember(Order = 4)]
        public Direction ScreenDirection;

        //! Initalize instance with default parameters. (Not load any contents to layers.)
        public ScreenLayout()
        {
            // Only allocates the array; all five slots stay null until a layer is assigned, and
            // ToString, Equals and GetHashCode throw on a null slot.
            Layers = new ContentsLayer[NumberOfLayers];
            Width = 0;
            Height = 0;
            ScreenDirection = DataStructure.Direction.None;
        }

        //! Judge the display mode is vertical/horizontal from width and height.
        public bool IsVerticalScreen
        {
            // A square screen counts as horizontal.
            get { return (Height > Width); }
        }

        //! Get display direction. If Direction==None, this property judge it from the display resolution (width and height).
        public Direction Direction
        {
            get
            {
                // With no explicit direction, a taller-than-wide screen is reported as Right and
                // anything else as Normal.
                if (ScreenDirection == Direction.None)
                {
                    if (IsVerticalScreen)
                    {
                        return Direction.Right;
                    }
                    else
                    {
                        return Direction.Normal;
                    }
                }
                else
                {
                    return ScreenDirection;
                }
            }
        }

        //! Return the contents in layers with string type for debug output.
        /*!
         * \return String representation of the display size and the contents in layers 1-4.
         */
        public override string ToString()
        {
            // Only layers 0 to 3 appear; the fifth layer is left out of the text.
            return string.Format("{0}x{1}, {2}, {3}, {4}, {5}", Width, Height,
                Layers[0].ToString(),
                Layers[1].ToString(),
                Layers[2].ToString(),
                Layers[3].ToString()
                );
        }

        //! Compare the ScreenLayout instance.
        public bool Equals(ScreenLayout other)
        {
            if (Width != other.Width)
            {
                return false;
            }
            if (Height != other.Height)
            {
                return false;
            }
            // Equality checks all five layers but not ScreenDirection, while the hash uses only
            // four, which still holds equal objects to equal hashes.
            for (int c = 0; c < NumberOfLayers; c++)
            {
                if (!Layers[c].Equals(other.Layers[c]))
                {
                    return false;
                }
            }

            return true;
        }

        //! Get "hash" code of the contents in layers.
        /*!
         * \return 32bit information. Width is shifted to the upper 16bit and combined with Height and the hash codes of layers 1-4. Layer5's values are ignored.
         */
        public override int GetHashCode()
        {
            // Example: 1920x1080 gives 0x07800438 before the XOR. Heights of 65536 or more spill
            // into the width bits.
            return (Width << 16 | Height) ^
                Layers[0].GetHashCode() ^
                Layers[1].GetHashCode() ^
                Layers[2].GetHashCode() ^
                Layers[3].GetHashCode();
        }

    }
}
