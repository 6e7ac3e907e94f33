/*
 * Holds one employee's nominee data as plain get/set properties over private fields, with no
 * validation, defaults or other logic, so callers must check the values themselves.
 */
using System;

namespace BridaFen
{
    class EmpOtherDetail
    {
        private string mNomineename;
        private string mNomineerel;
        /// <summary>
        /// Nullable, so it stays null until a caller assigns a date, and readers must handle a
        /// missing value.
        /// </summary>
        private Nullable<DateTime> mNomineedate;
        /// <summary>
        /// Kept as a string, so any text is accepted and stored unchanged.
        /// </summary>
        private string mNomineeper;
        private Nullable<DateTime> mNomineebirthdate;

        /// <summary>
        /// Each property reads and writes its backing field directly, and a null assignment is
        /// simply stored.
        /// </summary>
        public string NomineeName
        {
            get
            {
                return mNomineename;
            }
            set
            {
                mNomineename = value;
            }
        }
        public string NomineeRel
        {
            get
            {
                return mNomineerel;
            }
            set
            {
                mNomineerel = value;
            }
        }
        public Nullable<DateTime> NomineeDate
        {
            get
            {
                return mNomineedate;
            }
            set
            {
                mNomineedate = value;
            }
        }
        public string NomineePer
        {
            get
            {
                return mNomineeper;
            }
            set
            {
                mNomineeper = value;
            }
        }
        /// <summary>
        /// Like NomineeDate, this returns null when it has never been set.
        /// </summary>
        public Nullable<DateTime> NomineeBirthDate
        {
            get
            {
                return mNomineebirthdate;
            }
            set
            {
                mNomineebirthdate = value;
            }
        }
    }
}
