// Stand-in for the NOTCG namespace, which GameOverController imports but uses nothing from.
namespace NOTCG
{
}
