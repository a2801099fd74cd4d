// The WAN emulation page names the designed hosts' HostBase bare without importing IXVEVO.PC.LTOM.Model (its own class is WANEmulationSettings, the model's name): one class serves both.
global using HostBase = IXVEVO.PC.LTOM.Model.HostBase;
