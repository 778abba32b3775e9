/*
 * Contact relationships with explicit values one to thirty-six. Zero has no member, so a default
 * ContactRelationship matches none of them.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ContactRelationship
    {
        Mother = 1,
        Father = 2,
        Grandparent = 3,
        Sibling = 4,
        StepParent = 5,
        Relative = 6,
        Doctor = 7,
        Neighbour = 8,
        Other = 9,
        Friend = 10,
        ParentMale = 11,
        ParentFemale = 12,
        Uncle = 13,
        Aunt = 14,
        Brother = 15,
        Partner = 16,
        Sister = 17,
        Cousin = 18,
        SocialWorker = 19,
        Minister = 20,
        Godparent = 21,
        Husband = 22,
        Wife = 23,
        Son = 24,
        Daughter = 25,
        Grandson = 26,
        Granddaughter = 27,
        Carer = 28,
        Guardian = 29,
        Staff = 30,
        FosterParent = 31,
        /// <summary>
        /// FosterMother and FosterFather have values separate from FosterParent, so a comparison
        /// must list each value it means.
        /// </summary>
        FosterMother = 32,
        FosterFather = 33,
        FosterGrandparent = 34,
        DeptOfficer = 35,
        Dentist = 36
    }
}
