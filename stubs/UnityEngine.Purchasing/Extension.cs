// Stand-in for UnityEngine.Purchasing.Extension: the purchasing-module interface that
// ConfigurationBuilder.Instance takes (StandardPurchasingModule implements it).
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
