/*
 * Pairs file names with int sizes for title, value, new-value and supplementary data; AuthorSize
 * has no matching name field.
 */
namespace CyvaNix.PELNELIN
{
    struct TitleFile
    {

        public int AuthorSize;
        public string SupFileName;
        public int SupSize;

        public string TitleFileName;
        public int TitleSize;
        public string ValFileName;
        public string ValNewFileName;
        public int ValNewSize;
        public int ValSize;

    }
}
