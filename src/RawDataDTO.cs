/*
 * Holds one symbol's ID and its daily records; the list starts empty.
 */
using System.Collections.Generic;

namespace DTO
{
    public class RawDataDTO
    {
        public string ID { get; set; }
        public List<RawRecordDTO> RawRecords { get; set; } = new List<RawRecordDTO>();
    }
}
