using System;
using System.Collections.Generic;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// WorkGUID class
    /// </summary>
    [Serializable()]
    public class WorkGUID : IEquatable<WorkGUID>, IEqualityComparer<WorkGUID>
    {
        /// <summary>
        /// Constructor for WorkGUID with default parameter
        /// </summary>
        public WorkGUID()
        {
            // Each default-constructed item gets a fresh random identifier.
            WorkID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// default constructor with Guid input parameter
        /// </summary>
        /// <param name="id">Guid</param>
        public WorkGUID(Guid id)
        {
            WorkID = id.ToString();
        }

        /// <summary>
        /// Work UID
        /// </summary>
        public string WorkID
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="workObj"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="workObj">An object to compare with this object.</param>
        public bool Equals(WorkGUID workObj)
        {
            if (ReferenceEquals(workObj, null))
            {
                return false;
            }

            if (ReferenceEquals(this, workObj))
            {
                return true;
            }

            // Ordinal, case-sensitive comparison, unlike the two-argument Equals, which ignores
            // case.
            return Object.Equals(workObj.WorkID, this.WorkID);
        }

        /// <summary>
        /// Equal operator
        /// </summary>
        /// <param name="guId1">guId1 object</param>
        /// <param name="guId2">guId2 object</param>
        /// <returns>if guId1 equals guId2, return true; otherwise, false.</returns>
        public static bool operator ==(WorkGUID guId1, WorkGUID guId2)
        {
            // Two nulls are equal, and a null compared with a non-null is not.
            if (ReferenceEquals(guId1, null))
            {
                return ReferenceEquals(guId2, null);
            }

            // Uses the typed Equals, so two distinct instances with the same WorkID compare equal
            // with ==.
            return guId1.Equals(guId2);
        }

        /// <summary>
        /// Not equal operator
        /// </summary>
        /// <param name="guId1">guId1 object</param>
        /// <param name="guid2">guId2 object</param>
        /// <returns>True, if guId1 not equals to guId2	; otherwise, False.</returns>
        public static bool operator !=(WorkGUID guId1, WorkGUID guid2)
        {
            return !(guId1 == guid2);
        }

        /// <summary>
        /// Determines whether the two specified objects are equal, ignoring the case of the work IDs.
        /// </summary>
        /// <returns>
        /// true if the work IDs of <paramref name="workObj1"/> and <paramref name="workObj2"/> are equal; otherwise, false.
        /// </returns>
        /// <param name="workObj1">The first object to compare.</param>
        /// <param name="workObj2">The second object to compare.</param>
        /// <filterpriority>2</filterpriority>
        public bool Equals(WorkGUID workObj1, WorkGUID workObj2)
        {
            // Case-insensitive comparison; a null argument throws on the WorkID access.
            return string.Compare(workObj1.WorkID, workObj2.WorkID, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns> A hash code for the current System.Object.</returns>
        /// <param name="id">The object to get a hash code for.</param>
        /// <filterpriority>2</filterpriority>
        public int GetHashCode(WorkGUID id)
        {
            // Hashes this instance's WorkID and ignores the argument id, and the case-sensitive
            // hash can differ for IDs that the case-insensitive Equals treats as equal.
            if (WorkID == null)
            {
                return 0;
            }

            return WorkID.GetHashCode();
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Hash of WorkID, matching the typed Equals; Equals(object) remains reference-based.
            if (WorkID == null)
            {
                return 0;
            }

            return WorkID.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.
        /// </returns>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
}
