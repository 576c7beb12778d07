/*
 * Wraps a LANRITORLineMesh for Grasshopper together with an optional beta angle. Duplicate copies
 * the mesh through getDeepCopy and keeps the angle, CastTo hands out the mesh, and CastFrom
 * accepts nothing. Two goos are equal when their meshes are equal and their angles match, with two
 * missing angles counting as a match, and the hash mixes both parts.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;

using BIMExport.LANRITORModelObjects;
using pelrora.Common;


namespace pelrora.Goos
{
    public class LineMeshGoo : GH_Goo<LANRITORLineMesh>, IEquatable<LineMeshGoo>
    {
        /// <summary>
        /// Null means no angle was given, which is the constructor's default.
        /// </summary>
        private double? m_betaAngle;

        public LineMeshGoo()
        {
            this.Value = null;
        }

        public LineMeshGoo(LANRITORLineMesh lineMesh, double? betaAngle = null)
        {
            this.Value = lineMesh;
            this.m_betaAngle = betaAngle;
        }

        public double? betaAngle
        {
            get
            {
                return this.m_betaAngle;
            }
        }

        public override bool IsValid
        {
            get { return this.Value != null; }
        }

        public override string TypeName
        {
            get
            {
                return "Line mesh";
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Defines a line mesh.";
            }
        }
        public override IGH_Goo Duplicate()
        {
            // The mesh is deep-copied and the beta angle is carried over.
            return new LineMeshGoo(this.Value.getDeepCopy<LANRITORLineMesh>(), this.m_betaAngle);
        }

        public override string ToString()
        {
            return this.Value.ToString();
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(LANRITORLineMesh)))
            {
                if (this.Value == null)
                {
                    target = default;
                }
                else
                {
                    target = (Q)(object)this.Value;
                }

                return true;
            }
            target = default;
            return false;
        }

        public override bool CastFrom(object source)
        {
            return false;
        }

        public bool Equals(LineMeshGoo other)
        {
            // Nullable<double>.Equals treats two nulls as equal and a null against a number as
            // unequal. Both other and Value must be non-null here.
            return this.Value.Equals(other.Value) && this.m_betaAngle.Equals(other.m_betaAngle);
        }

        public override bool Equals(object obj)
        {
            // Check if other is null
            var other = obj as LineMeshGoo;
            if (other is null)
            {
                return false;
            }

            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // Get hash codes for the custom object properties
            int hashValue = 17 + this.Value.GetHashCode() * 31;
            int hashBetaAngle = 0;

            // Calculate the hash code for the custom object
            if (this.m_betaAngle != null)
            {
                // The cast unwraps the nullable, which the check above guarantees is non-null.
                hashBetaAngle = ((double)this.m_betaAngle).GetHashCode();
                hashValue += 31 * hashBetaAngle;
            }

            // For example, a Value hash of 2 with no angle gives 17 + 2*31 = 79, and an angle
            // whose hash is 1 raises that to 110. In the default unchecked context, any overflow
            // wraps around.
            return hashValue;

        }
    }
}
