/*
 * Feeds vCard text through VCardHelper.ImportFromVCard and checks the Contact it yields, both
 * directly and through VCardWraper, which maps the contact's items onto flat fields such as
 * HomeTel or CompanyArea. The tests pin line unfolding, how TEL, ADR and EMAIL parameters pick a
 * field, charset and quoted-printable decoding, and malformed or missing cards.
 */
using System;
using System.IO;
using System.Text;
using SpaceBuilder.Contacts;
using SpaceBuilder.VCards.Items;
using Xunit;

namespace SpaceBuilder.Tests
{
    /// <summary>The vCard readers: VCardInputStream, the item handlers, and VCardWraper over what they read.</summary>
    public class VCardTests
    {
        /// <summary>
        /// ImportFromVCard reads a stream, so the text goes in as UTF-8 bytes; the result is null
        /// when no card begins.
        /// </summary>
        private static Contact Read(string text)
        {
            return VCardHelper.ImportFromVCard(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }

        [Fact]
        public void CardIsReadWithNamesPhonesAddressesMailsOrganisationAndBirthday()
        {
            // The folded FN reads back as "John Smith". All asserted values come from the first
            // card, so the second card does not overwrite them. BDAY loses its time of day.
            Contact card = Read("BEGIN:VCARD\r\nVERSION:2.1\r\nN:Smith;John\r\nFN:John\r\n  Smith\r\nNICKNAME:Johnny,JS\r\nSORT-STRING:smith\r\n"
                + "BDAY:19800512T101500\r\nTEL;HOME;VOICE:+1 555 0100\r\nTEL;WORK;VOICE:+1 555 0200\r\nTEL;CELL:+1 555 0300\r\nTEL;FAX:+1 555 0400\r\n"
                + "ADR;WORK:;Suite 5;1 Main St;Springfield;IL;62701;USA\r\nitem1.ADR;HOME:;;2 Elm St;Shelbyville;IL;62565;USA\r\n"
                + "EMAIL;INTERNET:john@example.com\r\nEMAIL;X400;PREF:c=us\r\nORG:Acme;Sales;;HR\r\nTITLE:Manager\r\nROLE:Buyer\r\n"
                + "NOTE;ENCODING=QUOTED-PRINTABLE;CHARSET=UTF-8:=E4=BD=A0=E5=A5=BD=\r\n=20world\r\nURL:http://example.com/john\r\nEND:VCARD\r\n"
                + "BEGIN:VCARD\r\nFN:Second card\r\nEND:VCARD\r\n");
            VCardWraper vCard = new VCardWraper(card);

            Assert.Equal(new[] { "John Smith", "Johnny", "smith" }, new[] { vCard.DisplayName, vCard.Nickname, card.PersonalIdentity.SortString });
            Assert.Equal(2, card.PersonalIdentity.NicknameCount);
            Assert.Equal(new DateTime(1980, 5, 12), vCard.Birthday);
            Assert.Equal(new[] { "+1 555 0100", "+1 555 0200", "+1 555 0300", "+1 555 0400" }, new[] { vCard.HomeTel, vCard.WorkTel, vCard.Mobile, vCard.CompanyFax });
            Assert.True(((PhoneNumber)card.Communications.PhoneNumbers[0]).Voice);
            // The home area joins country, region and locality (USA + IL + Shelbyville), while the
            // region leads the work street (IL + 1 Main St). The item1. group prefix still lets
            // the home ADR be read.
            Assert.Equal(new[] { "USAILShelbyville", "2 Elm St", "62565" }, new[] { vCard.PersonArea, vCard.PersonAddress, vCard.PersonPostcode });
            Assert.Equal(new[] { "Springfield", "IL1 Main St", "62701" }, new[] { vCard.CompanyArea, vCard.CompanyAddress, vCard.CompanyPostcode });
            // PersonEmail is the PREF address, not the first one.
            Assert.Equal("c=us", vCard.PersonEmail);
            Assert.Equal("INTERNET", ((EmailAddress)card.Communications.EmailAddresses[0]).EmailAddressType);
            Assert.Equal(new[] { "Acme", "Manager", "Buyer" }, new[] { vCard.CompanyName, vCard.Title, card.OrganizationalIdentity.Role });
            Assert.Equal(new[] { "Sales", "HR" }, card.OrganizationalIdentity.Organization.ListUnits());
            // The trailing = joins the next line, =20 becomes a space, and the bytes are read as
            // UTF-8 per CHARSET.
            Assert.Equal(new[] { "你好 world", "http://example.com/john" }, new[] { vCard.Remark, vCard.PersonWebAddress });
        }

        [Fact]
        public void AWorkFaxIsTheFaxAndAValueIsReadInItsCharset()
        {
            // A work fax goes to CompanyFax, not WorkTel, whether its types are bare 2.1
            // parameters or a TYPE= list.
            foreach (string fax in new[] { "TEL;WORK;FAX:2", "TEL;TYPE=WORK,FAX:2" })
            {
                VCardWraper vCard = new VCardWraper(Read("BEGIN:VCARD\r\nTEL;WORK;VOICE:1\r\n" + fax + "\r\nEND:VCARD\r\n"));
                Assert.Equal(new[] { "1", "2" }, new[] { vCard.WorkTel, vCard.CompanyFax });
            }
            byte[] gb2312 = Encoding.GetEncoding("GB2312").GetBytes("BEGIN:VCARD\r\nVERSION:2.1\r\nFN;CHARSET=GB2312:李四\r\nEND:VCARD\r\n");
            Assert.Equal("李四", new VCardWraper(VCardHelper.ImportFromVCard(new MemoryStream(gb2312))).DisplayName);
        }

        [Fact]
        public void MalformedLinesAreHandledAsTheReadersSay()
        {
            // Text before BEGIN and a line without a colon are skipped. An impossible BDAY leaves
            // Birthday at MinValue, an untyped EMAIL gets INTERNET, and END:VCARD with no line
            // break still ends the card.
            Contact card = Read("garbage before\r\nBEGIN:VCARD\r\nno colon here\r\nBDAY:1980-13-45\r\nEMAIL:only@example.com\r\nFN:Kept\r\nEND:VCARD");
            VCardWraper vCard = new VCardWraper(card);
            Assert.Equal("Kept", vCard.DisplayName);
            Assert.Equal(DateTime.MinValue, vCard.Birthday);
            Assert.Equal("only@example.com", vCard.PersonEmail);
            Assert.Equal("INTERNET", ((EmailAddress)card.Communications.EmailAddresses[0]).EmailAddressType);

            // A blank line inside the card does not end it early.
            Assert.Equal("A", new VCardWraper(Read("BEGIN:VCARD\r\nFN:A\r\n\r\nEND:VCARD\r\n")).DisplayName);
            Assert.Null(Read("FN:no card\r\n"));
            Assert.Null(Read(""));
        }
    }
}
