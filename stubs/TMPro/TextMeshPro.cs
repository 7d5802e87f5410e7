// Stand-in for TMPro.TextMeshPro (TextMeshPro): the text component placed in the world (world-map node labels).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
