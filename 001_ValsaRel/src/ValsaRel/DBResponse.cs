/*
 * Plain settable result holder pairing a success flag with two integers and two message strings.
 */
using System;

namespace ValsaRel
{
    public class DBResponse
    {
        public Boolean IsSuccess { get; set; }
        public int LastAddedSrNo { get; set; }
        public int RecordAffected { get; set; }
        public String Message { get; set; }
        public String ErrorCode { get; set; }
    }
}
