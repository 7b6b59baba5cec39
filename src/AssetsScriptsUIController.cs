// EquipmentViewContainer imports this namespace; none of the types it uses lives there.
namespace Assets.Scripts.UI.Controller
{
}
