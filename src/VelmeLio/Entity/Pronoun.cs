/*
 * Maps a Gender to subject, object and possessive pronoun strings, fixed at construction.
 */
namespace VelmeLio.Entity
{
	public class Pronoun
	{
		private string m_hisher;
		private string m_himher;
		private string m_heshe;

		public Pronoun(Gender gender)
		{
			// A Gender value not listed here matches no case and leaves all three strings null.
			switch (gender)
			{
				case Gender.Female:
					m_heshe = "she";
					m_himher = "her";
					m_hisher = "her";
					break;
				case Gender.Male:
					m_heshe = "he";
					m_himher = "him";
					m_hisher = "his";
					break;
				case Gender.Unspecified:
					m_heshe = "they";
					m_himher = "them";
					m_hisher = "their";
					break;
			}
		}

		public string hisher { get { return m_hisher; } }
		public string himher { get { return m_himher; } }
		public string heshe { get { return m_heshe; } }
	}
}
