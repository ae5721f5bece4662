// Stands in for the FormsToolkit.Controls namespace, which ManagerViewModel imports without using any of its types.
namespace FormsToolkit.Controls
{
    public static class ControlsNamespace { }
}
