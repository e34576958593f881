using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// One version (file) of a legacy drawing.
    /// </summary>
    public class DrawingRegisterVersion : BaseLegacyModel
    {
        public long DrawingRegisterId { get; set; }
        public string Version { get; set; }
        public string Folder { get; set; }
        public string FileName { get; set; }
        public string UncontrolledVersionPath { get; set; }
    }
}
