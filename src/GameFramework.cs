// The namespace GameFramework: TreasureBuffModel, VipWelfareModel and WelfareActivityModel import it
// and use none of its types, so it holds none.
namespace GameFramework
{
}
