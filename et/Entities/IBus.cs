/*
 * Declares the COM-visible view of one project bus: its name, bit rate, type and identifier, all
 * read-only to scripts.
 */
using System;
using System.Runtime.InteropServices;

namespace torneTec.Veos.Components.AutomationFacade.Entities
{
    /// <summary>
    /// A bus of a project.
    /// </summary>
    [ComVisible(true)]
    [Guid("3FDFB201-6EF2-459E-A25B-99CC23C3A597")]
    public interface IBus
    {
        string Name { get; }

        uint BitsPerSecond { get; }

        string Type { get; }

        Guid Id { get; }
    }
}
