/*
 * Declares save, load and delete for an email and password pair. Load returns a bool alongside its
 * out values.
 */
namespace Enhanced.Mobile.Forms.Contracts
{
    public interface ISavedCredentialService
    {
        void Delete();

        bool Load(out string email, out string password);

        void Save(string email, string password);
    }
}
