// The simulated units of the domain (Domain.Simulation) read and write their frames with these
// message classes, so they answer exactly as the messages are read.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("IxmelorDoucheSysteemDomain")]
