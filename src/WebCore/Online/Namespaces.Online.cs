// Namespace that RunStatusCntrl imports and uses nothing from; anchored in the site, since in the stand-in it would hide IXVEVO.PC.BL from IXVEVO.PC.Online.* code.
namespace IXVEVO.PC.Online.BL.Online { internal static class NamespaceAnchor { } }
