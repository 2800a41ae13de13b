namespace Sample
{
    public class Order
    {
        public int Total(int Count, int Id)
        {
            return Count * Id;
        }

        public string Describe(string FileName)
        {
            return "order " + FileName;
        }
    }
}
