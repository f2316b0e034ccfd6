using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;

// Placeholders, so that the program builds until issue 9 writes these views and dialogs: each
// shows nothing yet. Delete this file when they land.
namespace Ixmelor.DoucheSysteem.Management.Gui.Management
{
    public class ucSettings : UserControl { public ucSettings(CCU cpu) { } }
    public class ucUnitState : UserControl { public ucUnitState(Service.ucUnit unit) { } }
    public class ucUnitSettings : UserControl { public ucUnitSettings(Service.ucUnit unit) { } }
}

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    public class ucUnitSetup : UserControl { public ucUnitSetup(CCU cpu) { } }
    public class ucUnitsSensors : UserControl { public ucUnitsSensors(CCU cpu) { } }
    public class frmGroupName : Form { public frmGroupName(string groupName) { } public string GroupName { get { return ""; } } }
}

namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    public class frmStartDisinfection : Form { public frmStartDisinfection(CCU cpu) { } }
    public class frmSetTempOffset : Form { public frmSetTempOffset(Unit unit) { } }
    public class frmEnableInput : Form { public frmEnableInput(Unit unit) { } }
}
