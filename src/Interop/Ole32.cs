using System;

namespace Cysaren.Shell.Interop
{
    /// <summary>
    /// The format ids of the property sets that the shell columns belong to.
    /// </summary>
    public static class Ole32
    {
        /// <summary>File-system properties: name, size, type, times, attributes.</summary>
        public static readonly Guid FMTID_Storage = new Guid("b725f130-47ef-101a-a5f1-02608c9eebac");

        /// <summary>Shell details such as the perceived type.</summary>
        public static readonly Guid FMTID_ShellDetails = new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0");

        /// <summary>Volume properties: capacity, free space, file system.</summary>
        public static readonly Guid FMTID_Volume = new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871");

        /// <summary>Properties that are always shown, such as the parent folder.</summary>
        public static readonly Guid FMTID_ForceProperties = new Guid("3f2b1e7a-5c4d-4e8f-9a61-0d7c2b8e4f13");

        /// <summary>Media information such as album and year.</summary>
        public static readonly Guid FMTID_MediaInfo = new Guid("64440492-4c8b-11d1-8b70-080036b11a03");

        /// <summary>Audio properties such as length and bit rate.</summary>
        public static readonly Guid FMTID_Audio = new Guid("64440490-4c8b-11d1-8b70-080036b11a03");

        /// <summary>The summary information of a document.</summary>
        public static readonly Guid FMTID_SummaryInformation = new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9");

        /// <summary>Shell properties such as the owner.</summary>
        public static readonly Guid FMTID_Shell = new Guid("8a6f4c2d-1b3e-4d5f-a7c9-6e0b2d4f8a17");

        /// <summary>Properties of a link such as its target.</summary>
        public static readonly Guid FMTID_Link = new Guid("b9b4b3fc-2b51-4a42-b5d8-324146afcf25");
    }
}
