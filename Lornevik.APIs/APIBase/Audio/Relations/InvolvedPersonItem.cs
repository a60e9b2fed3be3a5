/*
 * A role paired with a person's name; the album result compares these pairs ignoring case and
 * copies new ones in when merging credits.
 */
namespace Lornevik.APIs.APIBase.Audio.Relations
{
    public class InvolvedPersonItem
    {
        private string role;
        private string name;

        /// <summary>
        /// Leaves both fields null; the XML serializer used for the album result needs this
        /// parameterless constructor.
        /// </summary>
        public InvolvedPersonItem()
        {
        }

        public InvolvedPersonItem(string roleArg, string nameArg)
        {
            role = roleArg;
            name = nameArg;
        }

        public string Role
        {
            get { return role; }
            set { role = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
